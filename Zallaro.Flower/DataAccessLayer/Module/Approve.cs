/*
 * Queries approval work. It returns a paged, filtered approval list for one employee and the
 * approval rows of a single form, and it can update a row's select mark. Each method builds its
 * SqlParameter array by hand and runs a stored procedure on a new SQL Server Connection.
 * Approve_List also returns a total count through an out parameter, which it reads from an output
 * parameter once the procedure has run.
 */
namespace Zallaro.Flower.DataAccessLayer.Module
{
    using Zallaro.Flower.DBUtility.Database;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;

    public class Approve
    {
        public Approve()
        {
        }

        public DataSet Approve_List(string empId, int pageNo, int pageSize, out int totalCount, string applicantId, string applicantDeptId, string formKind, ICollection<int?> formNoList, DateTime? dateFrom, DateTime? dateTo, int workType, string sortField, string sortDirection, string cultureCode, string siteCode = null, string subject = null)
        {
            // An out parameter must be assigned before the method returns, so it starts at 0 and
            // is overwritten after the procedure call.
            totalCount = 0;
            SqlParameter[] parameterValues = new SqlParameter[16];
            parameterValues[0] = new SqlParameter();
            parameterValues[0].ParameterName = "@p_strEmp_ID";
            parameterValues[0].Direction = ParameterDirection.Input;
            parameterValues[0].SqlDbType = SqlDbType.VarChar;
            parameterValues[0].Value = empId;
            parameterValues[1] = new SqlParameter();
            parameterValues[1].ParameterName = "@p_intPageNo";
            parameterValues[1].Direction = ParameterDirection.Input;
            parameterValues[1].SqlDbType = SqlDbType.Int;
            parameterValues[1].Value = pageNo;
            parameterValues[2] = new SqlParameter();
            parameterValues[2].ParameterName = "@p_intPageSize";
            parameterValues[2].Direction = ParameterDirection.Input;
            parameterValues[2].SqlDbType = SqlDbType.Int;
            parameterValues[2].Value = pageSize;
            parameterValues[3] = new SqlParameter();
            // This parameter is output only, so no Value is set. The procedure fills it during
            // execution.
            parameterValues[3].ParameterName = "@p_intTotalCount";
            parameterValues[3].Direction = ParameterDirection.Output;
            parameterValues[3].SqlDbType = SqlDbType.Int;
            parameterValues[4] = new SqlParameter();
            parameterValues[4].ParameterName = "@p_strApplicantId";
            parameterValues[4].Direction = ParameterDirection.Input;
            parameterValues[4].SqlDbType = SqlDbType.VarChar;
            parameterValues[4].Value = applicantId;
            parameterValues[5] = new SqlParameter();
            parameterValues[5].ParameterName = "@p_strApplicantDeptId";
            parameterValues[5].Direction = ParameterDirection.Input;
            parameterValues[5].SqlDbType = SqlDbType.VarChar;
            parameterValues[5].Value = applicantDeptId;
            parameterValues[6] = new SqlParameter();
            parameterValues[6].ParameterName = "@p_strFormKind";
            parameterValues[6].Direction = ParameterDirection.Input;
            parameterValues[6].SqlDbType = SqlDbType.NVarChar;
            parameterValues[6].Value = formKind;
            // Joins the form numbers into a comma list with a trailing comma, e.g. {3, 7} becomes
            // "3,7," before the last comma is cut below.
            string formNoCsv = "";
            if (formNoList != null)
            {
                foreach (int? formNo in formNoList)
                {
                    // The first null ends the loop, so any numbers after it are not sent: {3,
                    // null, 9} yields "3,".
                    if (!formNo.HasValue)
                    {
                        break;
                    }
                    formNoCsv = formNoCsv + formNo.Value.ToString() + ",";
                }
            }
            parameterValues[7] = new SqlParameter();
            parameterValues[7].ParameterName = "@p_strFormNo";
            parameterValues[7].Direction = ParameterDirection.Input;
            parameterValues[7].SqlDbType = SqlDbType.NVarChar;
            // A null or empty list, or one starting with null, sends null. Otherwise the trailing
            // comma is removed, giving "3,7" for {3, 7}.
            parameterValues[7].Value = string.IsNullOrWhiteSpace(formNoCsv) ? null : formNoCsv.Substring(0, formNoCsv.Length - 1);
            parameterValues[8] = new SqlParameter();
            parameterValues[8].ParameterName = "@p_strApplyDateFrom";
            parameterValues[8].Direction = ParameterDirection.Input;
            parameterValues[8].SqlDbType = SqlDbType.DateTime;
            // The nullable dates are assigned as they are, so a missing date sets Value to null
            // rather than DBNull.Value.
            parameterValues[8].Value = dateFrom;
            parameterValues[9] = new SqlParameter();
            parameterValues[9].ParameterName = "@p_strApplyDateTo";
            parameterValues[9].Direction = ParameterDirection.Input;
            parameterValues[9].SqlDbType = SqlDbType.DateTime;
            parameterValues[9].Value = dateTo;
            parameterValues[10] = new SqlParameter();
            parameterValues[10].ParameterName = "@p_work_type";
            parameterValues[10].Direction = ParameterDirection.Input;
            parameterValues[10].SqlDbType = SqlDbType.Int;
            parameterValues[10].Value = workType;
            parameterValues[11] = new SqlParameter();
            parameterValues[11].ParameterName = "@p_strSortField";
            parameterValues[11].Direction = ParameterDirection.Input;
            parameterValues[11].SqlDbType = SqlDbType.NVarChar;
            // The sort field and direction travel as parameter values and are not joined into SQL
            // text here.
            parameterValues[11].Value = sortField;
            parameterValues[12] = new SqlParameter();
            parameterValues[12].ParameterName = "@p_strSortDirection";
            parameterValues[12].Direction = ParameterDirection.Input;
            parameterValues[12].SqlDbType = SqlDbType.NVarChar;
            parameterValues[12].Value = sortDirection;
            parameterValues[13] = new SqlParameter();
            parameterValues[13].ParameterName = "@p_strCultureCode";
            parameterValues[13].Direction = ParameterDirection.Input;
            parameterValues[13].SqlDbType = SqlDbType.NVarChar;
            parameterValues[13].Value = cultureCode;
            parameterValues[14] = new SqlParameter();
            parameterValues[14].ParameterName = "@p_strSiteCode";
            parameterValues[14].Direction = ParameterDirection.Input;
            parameterValues[14].SqlDbType = SqlDbType.NVarChar;
            // siteCode and subject default to null when callers omit them, so the procedure then
            // receives null for these two filters.
            parameterValues[14].Value = siteCode;
            parameterValues[15] = new SqlParameter();
            parameterValues[15].ParameterName = "@p_strSubject";
            parameterValues[15].Direction = ParameterDirection.Input;
            parameterValues[15].SqlDbType = SqlDbType.NVarChar;
            parameterValues[15].Value = subject;
            // The procedure runs before totalCount is read, because an output parameter holds its
            // value only once execution has finished.
            DataSet set = new Connection(DatabaseType.SQLServer).ExecuteStoreProcedure("sp_Facade_Global_QueryApproveListByEmpID", parameterValues);
            // The cast expects a boxed int. A DBNull output would make it throw
            // InvalidCastException.
            totalCount = (int) parameterValues[3].Value;
            return set;
        }

        /// <summary>
        /// Returns the approval rows of one form, identified by form kind and number, with
        /// orderType passed to the procedure.
        /// </summary>
        public DataSet QueryApproveListByFormKindFormNo(string formKind, int formNo, string orderType)
        {
            string cmdText = "sp_Facade_QueryApproveListByFormKind_FormNo";
            SqlParameter[] parameterValues = new SqlParameter[3];
            parameterValues[0] = new SqlParameter();
            parameterValues[0].ParameterName = "@p_strFormKind";
            // Size caps the form kind at 30 characters, and the order type below at 10. Longer
            // input strings are cut to that length when sent.
            parameterValues[0].Size = 30;
            parameterValues[0].Direction = ParameterDirection.Input;
            parameterValues[0].SqlDbType = SqlDbType.VarChar;
            parameterValues[0].Value = formKind;
            parameterValues[1] = new SqlParameter();
            parameterValues[1].ParameterName = "@p_intFormNo";
            parameterValues[1].Direction = ParameterDirection.Input;
            parameterValues[1].SqlDbType = SqlDbType.Int;
            parameterValues[1].Value = formNo;
            parameterValues[2] = new SqlParameter();
            parameterValues[2].ParameterName = "@p_strOrderType";
            parameterValues[2].Size = 10;
            parameterValues[2].Direction = ParameterDirection.Input;
            parameterValues[2].SqlDbType = SqlDbType.NVarChar;
            parameterValues[2].Value = orderType;
            return new Connection(DatabaseType.SQLServer).ExecuteStoreProcedure(cmdText, parameterValues);
        }

        /// <summary>
        /// Writes newMark for one form approve row through usp_Facade_UpdateSelectMark and returns
        /// nothing to the caller.
        /// </summary>
        public void UpdateSelectMark(string strFormApproveID, int newMark)
        {
            // The mark is passed as @NewImage; the form approve ID is capped at 30 characters.
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@FormApproveID", SqlDbType.NVarChar, 30), new SqlParameter("@NewImage", SqlDbType.Int) };
            parameterValues[0].Value = strFormApproveID;
            parameterValues[1].Value = newMark;
            new Connection(DatabaseType.SQLServer).ExecuteStoreProcedure("usp_Facade_UpdateSelectMark", parameterValues);
        }
    }
}
