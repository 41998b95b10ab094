/*
 * Returns the approvers for one applicant by sending the employee number, capped at 36 characters,
 * to sp_Profile_GetApproverByEmpID and handing back the procedure's DataSet unchanged.
 */
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.ApproveModel
{
	/// <summary>
	/// ApproveList 的摘要说明。
	/// </summary>
	public class ApproveList
	{
        /// <summary>
        /// 根据申请人回传审批人
        /// </summary>
        /// <param name="empId">工号</param>
        public DataSet GetApproverByEmpId(string empId)
        {
            #region 定义存储过程参数

            SqlParameter[] parm = new SqlParameter[1];

            // 申请人工号
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@nvchEmpID";
            parm[0].Size = 36;
            parm[0].Direction = System.Data.ParameterDirection.Input;
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[0].Value = empId;

            #endregion

            return new Connection().ExecuteStoreProcedure("sp_Profile_GetApproverByEmpID", parm);
        }
	}
}
