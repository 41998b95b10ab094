/*
 * Reads employee rows and multi-level approver lists. GetEmployee builds an EMP_ID equality
 * condition and hands it to GetEmployeeFuzzy, which appends it to a SELECT on am_employee and runs
 * the text query. GetGlobalNLevelApproverList passes eight inputs to a stored procedure and
 * returns only the first cell of its first result table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.ApproveModel
{
	/// <summary>
	/// 员工模块
	/// </summary>
	public class Employee
	{	

		/// <summary>
		/// 根据工号读取员工相关信息
		/// </summary>
		/// <param name="empId">工号</param>
		/// <param name="empType">获取员工所有资料的ID（根据EMPID或ID）</param>
		public DataSet GetEmployee(string empId, string empType)
		{
            // A null id becomes "", so the query becomes EMP_ID='' instead of failing on Replace.
            string empIdText = empId ?? "";

            // Doubling single quotes keeps the id inside its SQL literal; for example, A'B becomes
            // EMP_ID='A''B'.
            string mCondition = string.Format("EMP_ID='{0}'", empIdText.Replace("'", "''"));
            return GetEmployeeFuzzy(mCondition, empType);
		}

        public DataSet GetEmployeeFuzzy(string condition, string empType)
        {
            // The condition is appended verbatim, so whatever text the caller passes runs as SQL.
            // with(nolock) reads without shared locks, so rows that other transactions have not
            // yet committed may show up.
            string mSql = "SELECT * FROM am_employee with(nolock) WHERE " + condition;

            return new Connection().ExecuteQuery(mSql);
        }

        /// <summary>
        /// 获取指定申请人的多级审批人列表(跨地区)
        /// </summary>
        /// <param name="p_strFromSite">地区</param>
        /// <param name="p_strEmpId">工号</param>
        /// <param name="p_strFormKind">表单类型</param>
        /// <param name="p_intMinLevel">绝对级别分组</param>
        /// <param name="p_intMaxLevel">绝对级别结束</param>
        /// <param name="p_blnIsAbsoluteLevel">绝对级别或相对级别</param>
        /// <param name="p_blnIsApplyer">是否表单申请者</param>
        /// <param name="p_strIsUpgrade">是否跳级</param>
        /// <returns></returns>
        public string GetGlobalNLevelApproverList(string p_strFromSite, string p_strEmpId, string p_strFormKind, int p_intMinLevel, int p_intMaxLevel, bool p_blnIsAbsoluteLevel, bool p_blnIsApplyer, string p_strIsUpgrade)
        {
            try
            {
                // A new Connection is created for each call, and nothing is kept between calls.
                Connection mConn = new Connection();

                SqlParameter[] parm = new SqlParameter[8];

                // 地区
                parm[0] = new SqlParameter();
                parm[0].ParameterName = "@p_strFromSite";
                parm[0].Direction = System.Data.ParameterDirection.Input;
                parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
                parm[0].Value = p_strFromSite;

                // 申请人工号
                parm[1] = new SqlParameter();
                parm[1].ParameterName = "@p_strApplyerID";
                parm[1].Direction = System.Data.ParameterDirection.Input;
                parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
                parm[1].Value = p_strEmpId;

                // 表单类型
                parm[2] = new SqlParameter();
                parm[2].ParameterName = "@p_strFormKind";
                parm[2].Direction = System.Data.ParameterDirection.Input;
                parm[2].SqlDbType = System.Data.SqlDbType.NVarChar;
                parm[2].Value = p_strFormKind;

                parm[3] = new SqlParameter();
                parm[3].ParameterName = "@p_intMinLevelNum";
                parm[3].Direction = System.Data.ParameterDirection.Input;
                parm[3].SqlDbType = System.Data.SqlDbType.Int;
                parm[3].Value = p_intMinLevel;

                parm[4] = new SqlParameter();
                parm[4].ParameterName = "@p_intMaxLevelNum";
                parm[4].Direction = System.Data.ParameterDirection.Input;
                parm[4].SqlDbType = System.Data.SqlDbType.Int;
                parm[4].Value = p_intMaxLevel;

                parm[5] = new SqlParameter();
                parm[5].ParameterName = "@p_strIsAbsoluteLevel";
                parm[5].Direction = System.Data.ParameterDirection.Input;
                parm[5].SqlDbType = System.Data.SqlDbType.NVarChar;
                // bool.ToString() gives "True" or "False", so the procedure receives those words,
                // not 1/0 or Y/N.
                parm[5].Value = p_blnIsAbsoluteLevel.ToString();

                parm[6] = new SqlParameter();
                parm[6].ParameterName = "@p_strIsApplyer";
                parm[6].Direction = System.Data.ParameterDirection.Input;
                parm[6].SqlDbType = System.Data.SqlDbType.NVarChar;
                parm[6].Value = p_blnIsApplyer.ToString();

                parm[7] = new SqlParameter();
                parm[7].ParameterName = "@p_strIsUpgrade";
                parm[7].Direction = System.Data.ParameterDirection.Input;
                parm[7].SqlDbType = System.Data.SqlDbType.NVarChar;
                parm[7].Value = p_strIsUpgrade;

                // The using block disposes the DataSet once the first cell has been read.
                using (DataSet mDs = mConn.ExecuteStoreProcedure("usp_Global_GetNLevelApproverList", parm))
                {
                    // Only the first column of the first row is returned. An empty result throws
                    // IndexOutOfRangeException, and a DBNull cell comes back as "".
                    return mDs.Tables[0].Rows[0][0].ToString();
                }
            }
            catch 
            {
                // Any exception from building the parameters, running the procedure or indexing
                // the result reaches the caller unchanged.
                throw;
            }
        }
	}
}
