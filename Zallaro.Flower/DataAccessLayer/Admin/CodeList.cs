/*
 * Loads form field definitions for a form kind, localized to a user culture, from the FLOWERKernel
 * database through one stored procedure, and returns the resulting DataSet.
 */
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Admin
{
    public class CodeList
    {
        Connection m_FlowERKernel = new Connection(DatabaseType.FLOWERKernel);
        public CodeList()
        {
        }

        public DataSet LoadColumnGeneral(string formKind, string cultureCode)
        {
            SqlParameter[] sqlParamter = new SqlParameter[2];

            sqlParamter[0] = new SqlParameter();
            sqlParamter[0].ParameterName = "@strFormKind";
            sqlParamter[0].Direction = System.Data.ParameterDirection.Input;
            sqlParamter[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParamter[0].Value = formKind;

            sqlParamter[1] = new SqlParameter();
            sqlParamter[1].ParameterName = "@strUserCulture";
            sqlParamter[1].Direction = System.Data.ParameterDirection.Input;
            sqlParamter[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParamter[1].Value = cultureCode;


            return m_FlowERKernel.ExecuteStoreProcedure("usp_FormMaintain_GetFormField", sqlParamter);
        }
    }
}
