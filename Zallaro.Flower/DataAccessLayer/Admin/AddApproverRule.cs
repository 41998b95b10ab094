/*
 * Reads the add-approver rules for one form kind and phase from the FLOWERKernel database and
 * returns the stored procedure's DataSet unchanged. One Connection object is created per instance
 * and reused by its calls.
 */
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Admin
{
    public class AddApproverRule
    {
        private const string usp_WebAdmin_LoadAddApproverRuleList = "usp_WebAdmin_LoadAddApproverRuleList";
        private const string usp_WebAdmin_LoadAddApproverRuleListByFormKind = "usp_WebAdmin_LoadAddApproverRuleListByFormKind";
        private const string usp_WebAdmin_UpdateAddApproverRule = "usp_WebAdmin_UpdateAddApproverRule";
        private const string usp_WebAdmin_DeleteAddApproverRule = "usp_WebAdmin_DeleteAddApproverRule";

        /// <summary>
        /// Created together with the instance, which fixes every query from this object to the
        /// FLOWERKernel database.
        /// </summary>
        private Connection m_FlowERKernel = new Connection(DatabaseType.FLOWERKernel);

        public AddApproverRule()
        {
        }

        /// <summary>
        /// Both values are passed with types inferred from the .NET strings, so they arrive as
        /// NVarChar sized to the actual values.
        /// </summary>
        public DataSet LoadAddApproverRuleList(string formKind, string phaseId)
        {
            SqlParameter[] sqlParameterCollection = new SqlParameter[]{
																		  new SqlParameter("@form_kind", formKind),
                                                                          new SqlParameter("@phase_id", phaseId)
																	  };

            return m_FlowERKernel.ExecuteStoreProcedure(usp_WebAdmin_LoadAddApproverRuleListByFormKind, sqlParameterCollection);
        }
    }
}
