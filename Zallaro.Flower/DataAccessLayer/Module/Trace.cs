/*
 * Fetches lists of forms for one employee id from SQL Server stored procedures, filtered by
 * applicant, department, form kind, form number, date range and status. The lists come in three
 * groups (the employee's applications, approvals and copied-to items), each with a paged method
 * and a download method. Every method runs the status filter through the
 * `ResumeSingleQuotation().ToSqlListString()` chain, fills a fixed-size `SqlParameter` array, runs
 * one named procedure through a new `Connection`, and returns the resulting `DataSet` unchanged.
 * The paged methods also declare an output parameter at index 3 and copy its value into the `out
 * totalCount` argument after the call. The class holds no state, so the methods need no call
 * order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SydaDor.GAIA;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Module
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls. Each method builds its own
    /// parameters and its own `Connection`, so calls do not affect each other.
    /// </summary>
    public class Trace
    {
        /// <summary>
        /// Nothing to initialise: the methods get every value they need from their arguments.
        /// </summary>
        public Trace()
        {
        }

        /// <summary>
        /// 追踪我的申请
        /// </summary>
        public DataSet GetApply_List(string empId, int pageNo, int pageSize, out int totalCount, string applicantDeptId, string applicantId, string formKind, int? formNo, DateTime? dateFrom, DateTime? dateTo, string isShowCurrentApprover, string sortField, string sortDirection, string formStatus, string cultureCode, string system, bool isWebPart, string webPartId = null, string siteCode = null, string subject = null)
        {
            // C# requires an `out` argument to be assigned before the method returns. This gives
            // it a defined value before any work is done, and the branch after the procedure call
            // replaces it.
            totalCount = 0;

            // The transformed string replaces the argument and is what gets bound to
            // `@p_strFormStatus`. The caller's raw value is never sent. How a null or empty status
            // is handled is left to the two string helpers.
            formStatus = formStatus.ResumeSingleQuotation().ToSqlListString();

            DataSet ds = null;

            // Twenty slots, and indexes 0 to 19 are each filled exactly once below. To add a
            // procedure parameter, grow the length and the indexes together. Index 3 must stay the
            // output parameter, because it is read back by position after the call.
            SqlParameter[] parameters = new SqlParameter[20];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@p_strEmpId";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.VarChar;
            parameters[0].Value = empId;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_intPageNo";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Value = pageNo;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_intPageSize";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.Int;
            parameters[2].Value = pageSize;

            parameters[3] = new SqlParameter();
            // This is the only output parameter in this method, and it gets no `Value`. Its `Int`
            // type is why the code after the call can unbox the result as `int`.
            parameters[3].ParameterName = "@p_intTotalCount";
            parameters[3].Direction = ParameterDirection.Output;
            parameters[3].SqlDbType = SqlDbType.Int;


            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@p_strApplicantDept";
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            // The department filter is bound under `@p_strApplicantDept` here. The approve list
            // binds the same argument under `@p_strApplicantDeptId`, so each procedure's own
            // parameter names must be kept when editing.
            parameters[4].Value = applicantDeptId;

            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@p_strApplicant";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = applicantId;

            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@p_strFormKind";
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = formKind;

            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@p_intFormNo";
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].SqlDbType = SqlDbType.Int;
            // `formNo` is an `int?`. When it has no value, the boxed result is a null reference,
            // and it is handed to `SqlClient` as is, with no conversion to `DBNull.Value` at this
            // point.
            parameters[7].Value = formNo;

            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@p_dtmApplyDateFrom";
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].SqlDbType = SqlDbType.DateTime;
            // The date bounds are nullable `DateTime` values bound as `DateTime`. The download and
            // copy-to methods take dates as strings instead.
            parameters[8].Value = dateFrom;

            parameters[9] = new SqlParameter();
            parameters[9].ParameterName = "@p_dtmApplyDateTo";
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].SqlDbType = SqlDbType.DateTime;
            parameters[9].Value = dateTo;

            parameters[10] = new SqlParameter();
            parameters[10].ParameterName = "@p_isShowCurrentApprove";
            parameters[10].Direction = ParameterDirection.Input;
            parameters[10].SqlDbType = SqlDbType.NVarChar;
            // The flag is passed through as whatever string the caller supplied. No values are
            // checked or mapped here, unlike `isWebPart` below.
            parameters[10].Value = isShowCurrentApprover;

            parameters[11] = new SqlParameter();
            parameters[11].ParameterName = "@p_strSortField";
            parameters[11].Direction = ParameterDirection.Input;
            parameters[11].SqlDbType = SqlDbType.NVarChar;
            // `sortField` goes through untouched in this method. The approve and copy-to lists
            // uppercase it and rename some column names first.
            parameters[11].Value = sortField;

            parameters[12] = new SqlParameter();
            parameters[12].ParameterName = "@p_strFirstSort";
            parameters[12].Direction = ParameterDirection.Input;
            parameters[12].SqlDbType = SqlDbType.NVarChar;
            // The direction is bound under `@p_strFirstSort` for this procedure. The approve list
            // uses `@p_strSortDirection` and the download methods use `@p_strSort`.
            parameters[12].Value = sortDirection;

            parameters[13] = new SqlParameter();
            parameters[13].ParameterName = "@p_strFormStatus";
            parameters[13].Direction = ParameterDirection.Input;
            parameters[13].SqlDbType = SqlDbType.NVarChar;
            parameters[13].Value = formStatus;

            parameters[14] = new SqlParameter();
            parameters[14].ParameterName = "@p_strCultureCode";
            parameters[14].Direction = ParameterDirection.Input;
            parameters[14].SqlDbType = SqlDbType.NVarChar;
            parameters[14].Value = cultureCode;

            parameters[15] = new SqlParameter();
            parameters[15].ParameterName = "@p_strSystem";
            parameters[15].Direction = ParameterDirection.Input;
            parameters[15].SqlDbType = SqlDbType.NVarChar;
            parameters[15].Value = system;

            parameters[16] = new SqlParameter();
            parameters[16].ParameterName = "@p_strIsWebPart";
            parameters[16].Direction = ParameterDirection.Input;
            parameters[16].SqlDbType = SqlDbType.NVarChar;

            // The boolean becomes a one-character string, for example `true` becomes "Y" and
            // `false` becomes "N". The procedure therefore receives text, not a bit value.
            parameters[16].Value = (isWebPart == true) ? "Y" : "N";

            parameters[17] = new SqlParameter();
            parameters[17].ParameterName = "@p_strWebPartId";
            parameters[17].Direction = ParameterDirection.Input;
            parameters[17].SqlDbType = SqlDbType.NVarChar;
            // `webPartId`, `siteCode` and `subject` are optional arguments that default to null. A
            // caller that omits them sends null values in slots 17 to 19.
            parameters[17].Value = webPartId;

            parameters[18] = new SqlParameter();
            parameters[18].ParameterName = "@p_strSiteCode";
            parameters[18].Direction = ParameterDirection.Input;
            parameters[18].SqlDbType = SqlDbType.NVarChar;
            parameters[18].Value = siteCode;

            parameters[19] = new SqlParameter();
            parameters[19].ParameterName = "@p_strSubject";
            parameters[19].Direction = ParameterDirection.Input;
            parameters[19].SqlDbType = SqlDbType.NVarChar;
            parameters[19].Value = subject;

            // A new `Connection` is created for every call and is not kept after the method
            // returns.
            Connection Conn = new Connection();
            // The same `parameters` array is passed in, and index 3 is read from it afterwards. So
            // the total count reaches this method through that parameter object, not through the
            // returned `DataSet`.
            ds = Conn.ExecuteStoreProcedure("sp_Facade_TraceApplyListByEmpID", parameters);

            // This treats a missing slot, a null value or `DBNull` as "no count". For example,
            // when the procedure leaves its output unassigned, `totalCount` stays 0 and the
            // unboxing cast below is never reached.
            if (parameters[3] == null || parameters[3].Value == null || parameters[3].Value == DBNull.Value)
            {
                totalCount = 0;
            }
            else
            {
                // Reached only when the output holds a non-null value. It must be a boxed `int`,
                // matching the `Int` type declared at index 3.
                totalCount = (int)parameters[3].Value;
            }

            return ds;
        }

        /// <summary>
        /// 追踪我的批准
        /// </summary>
        public DataSet GetApprove_List(string empId, int pageNo, int pageSize, out int totalCount, string applicantDeptId, string applicantId, string formKind, int? formNo, DateTime? dateFrom, DateTime? dateTo, string isShowCurrentApprover, string sortField, string sortDirection, string formStatus, string cultureCode, string system, bool isWebPart, string webPartId = null, string appStatus = null, string siteCode = null, string subject = null)
        {
            // This assigns the `out` argument up front, as the language requires. The procedure's
            // output overwrites it after the call.
            totalCount = 0;

            // `formStatus` and `appStatus` both go through the same helper chain before binding.
            // Each transformed value replaces its argument.
            formStatus = formStatus.ResumeSingleQuotation().ToSqlListString();
            // `appStatus` defaults to null when omitted, and is still passed through the helpers.
            // So what reaches slot 20 for an omitted status depends on them.
            appStatus = appStatus.ResumeSingleQuotation().ToSqlListString();

            // Twenty-one slots, one more than the apply list. The extra slot 20 is
            // `@p_strAppStatus`. Index 3 is again the output read back after the call.
            SqlParameter[] parameters = new SqlParameter[21];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@p_strEmpId";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.VarChar;
            parameters[0].Value = empId;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_intPageNo";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Value = pageNo;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_intPageSize";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.Int;
            parameters[2].Value = pageSize;

            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@p_intTotalCount";
            parameters[3].Direction = ParameterDirection.Output;
            parameters[3].SqlDbType = SqlDbType.Int;

            parameters[4] = new SqlParameter();
            // The applicant filters are bound at indexes 4 and 5 in the reverse order of the apply
            // list. They use different names: `@p_strApplicantId` and `@p_strApplicantDeptId`.
            parameters[4].ParameterName = "@p_strApplicantId";
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = applicantId;

            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@p_strApplicantDeptId";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = applicantDeptId;

            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@p_strFormKind";
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = formKind;

            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@p_intFormNo";
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].SqlDbType = SqlDbType.Int;
            parameters[7].Value = formNo;

            parameters[8] = new SqlParameter();
            // Same nullable date arguments as the apply list, but bound under
            // `@p_dtmApproveDateFrom` and `@p_dtmApproveDateTo`.
            parameters[8].ParameterName = "@p_dtmApproveDateFrom";
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].SqlDbType = SqlDbType.DateTime;
            parameters[8].Value = dateFrom;

            parameters[9] = new SqlParameter();
            parameters[9].ParameterName = "@p_dtmApproveDateTo";
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].SqlDbType = SqlDbType.DateTime;
            parameters[9].Value = dateTo;

            parameters[10] = new SqlParameter();
            parameters[10].ParameterName = "@p_isShowCurrentApprove";
            parameters[10].Direction = ParameterDirection.Input;
            parameters[10].SqlDbType = SqlDbType.NVarChar;
            parameters[10].Value = isShowCurrentApprover;

            parameters[11] = new SqlParameter();
            parameters[11].ParameterName = "@p_strFormStatus";
            parameters[11].Direction = ParameterDirection.Input;
            parameters[11].SqlDbType = SqlDbType.NVarChar;
            parameters[11].Value = formStatus;

            parameters[12] = new SqlParameter();
            parameters[12].ParameterName = "@p_strSortField";
            parameters[12].Direction = ParameterDirection.Input;
            parameters[12].SqlDbType = SqlDbType.NVarChar;
            // Null, empty and whitespace-only values become "", so the `Replace` calls below never
            // run on null. Everything else is uppercased, because `String.Replace` matches
            // case-sensitively. Without this, "applyer" would not be renamed.
            sortField = string.IsNullOrWhiteSpace(sortField) ? "" : sortField.ToUpper();
            // The renaming works on substrings, in this order. For example, "applyer" becomes
            // "APPLYER" and then "APPLY_NAME", and "previous_approver" becomes "FORM_STATUS". Any
            // other value, such as "FORM_NO", is sent in upper case. A name that merely contains
            // "APPLYER" is changed inside as well.
            parameters[12].Value = sortField.Replace("APPLYER", "APPLY_NAME").Replace("PREVIOUS_APPROVER", "FORM_STATUS"); ;

            parameters[13] = new SqlParameter();
            parameters[13].ParameterName = "@p_strSortDirection";
            parameters[13].Direction = ParameterDirection.Input;
            parameters[13].SqlDbType = SqlDbType.NVarChar;
            // `sortDirection` is passed as given. Unlike `sortField` it is not uppercased or
            // defaulted.
            parameters[13].Value = sortDirection;

            parameters[14] = new SqlParameter();
            parameters[14].ParameterName = "@p_strCultureCode";
            parameters[14].Direction = ParameterDirection.Input;
            parameters[14].SqlDbType = SqlDbType.NVarChar;
            parameters[14].Value = cultureCode;

            parameters[15] = new SqlParameter();
            parameters[15].ParameterName = "@p_strSystem";
            parameters[15].Direction = ParameterDirection.Input;
            parameters[15].SqlDbType = SqlDbType.NVarChar;
            parameters[15].Value = system;

            parameters[16] = new SqlParameter();
            parameters[16].ParameterName = "@p_strIsWebPart";
            parameters[16].Direction = ParameterDirection.Input;
            parameters[16].SqlDbType = SqlDbType.NVarChar;

            // Same "Y"/"N" encoding of `isWebPart` as in the apply list.
            parameters[16].Value = (isWebPart == true) ? "Y" : "N";

            parameters[17] = new SqlParameter();
            parameters[17].ParameterName = "@p_strWebPartId";
            parameters[17].Direction = ParameterDirection.Input;
            parameters[17].SqlDbType = SqlDbType.NVarChar;
            parameters[17].Value = webPartId;

            parameters[18] = new SqlParameter();
            parameters[18].ParameterName = "@p_strSiteCode";
            parameters[18].Direction = ParameterDirection.Input;
            parameters[18].SqlDbType = SqlDbType.NVarChar;
            parameters[18].Value = siteCode;

            parameters[19] = new SqlParameter();
            parameters[19].ParameterName = "@p_strSubject";
            parameters[19].Direction = ParameterDirection.Input;
            parameters[19].SqlDbType = SqlDbType.NVarChar;
            parameters[19].Value = subject;

            parameters[20] = new SqlParameter();
            parameters[20].ParameterName = "@p_strAppStatus";
            parameters[20].Direction = ParameterDirection.Input;
            parameters[20].SqlDbType = SqlDbType.NVarChar;
            // The status filter produced by the helper chain above is placed in the last slot.
            parameters[20].Value = appStatus;

            Connection Conn = new Connection();
            DataSet ds = Conn.ExecuteStoreProcedure("sp_Facade_TraceApproveListByEmpID", parameters);
            // This unboxes directly, with no null or `DBNull` check. The procedure is therefore
            // expected to assign an `int` to `@p_intTotalCount` on every run. Compare the guarded
            // read in the apply list.
            totalCount = (int)parameters[3].Value;

            return ds;
        }

        /// <summary>
        /// 追踪我的申请(下载)
        /// </summary>
        public DataSet GetApply_List_DownLoad(string empId, string formKind, string formNo, string dateFrom, string dateTo, string isShowCurrentApprover, string formStatus, string cultureCode, string sortField, string sortDirection)
        {
            // Initialised to null and assigned only from the procedure call below.
            DataSet ds = null;

            // The status is transformed the same way as in the paged apply list, but bound under
            // `@p_strStatus`.
            formStatus = formStatus.ResumeSingleQuotation().ToSqlListString();
            // Ten slots, and this method has no page number, page size or output parameter. So no
            // count is read back and the result is whatever the procedure returns in one
            // `DataSet`.
            SqlParameter[] parameters = new SqlParameter[10];

            parameters[0] = new SqlParameter();
            // The employee id is named `@p_strEmp_ID` here, with an underscore. The paged apply
            // and approve lists use `@p_strEmpId`.
            parameters[0].ParameterName = "@p_strEmp_ID";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.VarChar;
            parameters[0].Value = empId;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_strFormKind";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Value = formKind;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_strFormNo";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            // `formNo` arrives as a string and is bound as `NVarChar`, not as the `int?` of the
            // paged apply list. No parsing or validation happens here.
            parameters[2].Value = formNo;

            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@p_strApplyDateFrom";
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            // The date bounds are strings passed through unparsed, so their format is whatever the
            // caller supplies.
            parameters[3].Value = dateFrom;

            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@p_strApplyDateTo";
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = dateTo;

            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@p_isShowCurrentApprove";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = isShowCurrentApprover;

            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@p_strStatus";
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = formStatus;

            parameters[7] = new SqlParameter();
            // The culture code is bound under `@p_strLanguageType` for this procedure. The paged
            // apply and approve lists use `@p_strCultureCode`.
            parameters[7].ParameterName = "@p_strLanguageType";
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].SqlDbType = SqlDbType.NVarChar;
            parameters[7].Value = cultureCode;

            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@p_strSortField";
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].SqlDbType = SqlDbType.NVarChar;
            parameters[8].Value = sortField;

            parameters[9] = new SqlParameter();
            // The sort field and direction are passed through unchanged. No uppercasing or column
            // renaming is done in any of the download methods.
            parameters[9].ParameterName = "@p_strSort";
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].SqlDbType = SqlDbType.NVarChar;
            parameters[9].Value = sortDirection;

            Connection Conn = new Connection();
            // Only the `DataSet` is returned. There is no output parameter to inspect afterwards.
            ds = Conn.ExecuteStoreProcedure("sp_Facade_TraceApplyListByEmpID_DownLoad", parameters);

            return ds;
        }

        /// <summary>
        /// 追踪我的批准(下载)
        /// </summary>
        public DataSet GetApprove_List_DownLoad(string empId, string applicantDeptId, string applicantId, string formKind, string formNo, string dateFrom, string dateTo, string isShowCurrentApprover, string formStatus, string cultureCode, string sortField, string sortDirection)
        {
            // The same status transformation as every other method. The result is bound at index 7
            // under `@p_strStatus`.
            formStatus = formStatus.ResumeSingleQuotation().ToSqlListString();
            // Twelve slots, all filled below, so the applicant and department filters are
            // included, unlike the apply download.
            SqlParameter[] parameters = new SqlParameter[12];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@p_strEmp_ID";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.VarChar;
            parameters[0].Value = empId;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_strApplicantId";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            // `applicantId` takes index 1 and `applicantDeptId` takes index 2. That is the reverse
            // of their order in this method's signature.
            parameters[1].Value = applicantId;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_strApplicantDeptId";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Value = applicantDeptId;

            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@p_strFormKind";
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Value = formKind;

            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@p_strFormNo";
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            // `formNo` and the dates are strings bound as `NVarChar`, as in the apply download,
            // under the approve-specific date names.
            parameters[4].Value = formNo;

            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@p_strApproveDateFrom";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = dateFrom;

            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@p_strApproveDateTo";
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = dateTo;

            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@p_strStatus";
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].SqlDbType = SqlDbType.NVarChar;
            parameters[7].Value = formStatus;

            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@p_strCultureCode";
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].SqlDbType = SqlDbType.NVarChar;
            // Unlike the other two download methods, this one binds the culture code under
            // `@p_strCultureCode`.
            parameters[8].Value = cultureCode;

            parameters[9] = new SqlParameter();
            parameters[9].ParameterName = "@p_strSortField";
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].SqlDbType = SqlDbType.NVarChar;
            parameters[9].Value = sortField;

            parameters[10] = new SqlParameter();
            parameters[10].ParameterName = "@p_strSort";
            parameters[10].Direction = ParameterDirection.Input;
            parameters[10].SqlDbType = SqlDbType.NVarChar;
            parameters[10].Value = sortDirection;

            parameters[11] = new SqlParameter();
            parameters[11].ParameterName = "@p_isShowCurrentApprove";
            parameters[11].Direction = ParameterDirection.Input;
            parameters[11].SqlDbType = SqlDbType.NVarChar;
            // The current-approver flag sits in the last slot here, but at index 7 in the copy-to
            // download. Only index 3 of the paged methods is ever read back by position.
            parameters[11].Value = isShowCurrentApprover;

            Connection Conn = new Connection();
            // A fresh `Connection` runs the approve download procedure, and its `DataSet` is
            // returned unchanged.
            DataSet ds = Conn.ExecuteStoreProcedure("sp_Facade_TraceApproveListByEmpID_DownLoad", parameters);

            return ds;
        }

        /// <summary>
        /// 追踪抄送事宜
        /// </summary>
        public DataSet GetCopyTo_List(string empId, int pageNo, int pageSize, out int totalCount, string applicantDeptId, string applicantId, string formKind, string formNo, string dateFrom, string dateTo, string isShowCurrentApprover, string sortField, string sortDirection, string formStatus, string cultureCode, string subject = null)
        {
            // Assigns the `out` argument before any work, as the language requires. The procedure
            // output below overwrites it.
            totalCount = 0;
            formStatus = formStatus.ResumeSingleQuotation().ToSqlListString();
            // Sixteen slots, indexes 0 to 15. Index 3 is the output count read back after the
            // call, as in the other paged methods.
            SqlParameter[] parameters = new SqlParameter[16];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@p_strEmp_ID";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            // The employee id is bound as `NVarChar` here. Every other method binds it as
            // `VarChar`.
            parameters[0].Value = empId;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_intPage";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            // The page number and size are bound under `@p_intPage` and `@p_intPageCount` for this
            // procedure. The other paged methods use `@p_intPageNo` and `@p_intPageSize`.
            parameters[1].Value = pageNo;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_intPageCount";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.Int;
            parameters[2].Value = pageSize;

            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@p_intTotalCount";
            parameters[3].Direction = ParameterDirection.Output;
            parameters[3].SqlDbType = SqlDbType.Int;

            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@p_strApplicantDept";
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = applicantDeptId;

            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@p_strApplicant";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = applicantId;

            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@p_strFormKind";
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = formKind;

            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@p_strFormNo";
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].SqlDbType = SqlDbType.NVarChar;
            // Although this method is paged, the form number and dates are strings bound as
            // `NVarChar`, like the download methods, not nullable typed values.
            parameters[7].Value = formNo;

            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@p_strCCDateFrom";
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].SqlDbType = SqlDbType.NVarChar;
            parameters[8].Value = dateFrom;

            parameters[9] = new SqlParameter();
            parameters[9].ParameterName = "@p_strCCDateTo";
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].SqlDbType = SqlDbType.NVarChar;
            parameters[9].Value = dateTo;

            parameters[10] = new SqlParameter();
            parameters[10].ParameterName = "@p_isShowCurrentApprove";
            parameters[10].Direction = ParameterDirection.Input;
            parameters[10].SqlDbType = SqlDbType.NVarChar;
            parameters[10].Value = isShowCurrentApprover;

            parameters[11] = new SqlParameter();
            parameters[11].ParameterName = "@p_strSortField";
            parameters[11].Direction = ParameterDirection.Input;
            parameters[11].SqlDbType = SqlDbType.NVarChar;
            // Null or whitespace becomes "" and anything else is uppercased, so the case-sensitive
            // `Replace` below matches regardless of the caller's casing.
            sortField = string.IsNullOrWhiteSpace(sortField) ? "" : sortField.ToUpper();
            // Only "PREVIOUS_APPROVER" is renamed, to "FORM_STATUS". For example, "applyer" is
            // sent as "APPLYER", because the "APPLYER" to "APPLY_NAME" rename of the approve list
            // is not applied here.
            parameters[11].Value = sortField.Replace("PREVIOUS_APPROVER", "FORM_STATUS"); ;

            parameters[12] = new SqlParameter();
            parameters[12].ParameterName = "@p_strFirstSort";
            parameters[12].Direction = ParameterDirection.Input;
            parameters[12].SqlDbType = SqlDbType.NVarChar;
            // The direction is bound under `@p_strFirstSort`, the same name the apply list uses.
            parameters[12].Value = sortDirection;

            parameters[13] = new SqlParameter();
            parameters[13].ParameterName = "@p_strStatus";
            parameters[13].Direction = ParameterDirection.Input;
            parameters[13].SqlDbType = SqlDbType.NVarChar;
            parameters[13].Value = formStatus;

            parameters[14] = new SqlParameter();
            parameters[14].ParameterName = "@p_strLanguageType";
            parameters[14].Direction = ParameterDirection.Input;
            parameters[14].SqlDbType = SqlDbType.NVarChar;
            // Language, status and subject use this procedure's own names. `subject` defaults to
            // null when omitted.
            parameters[14].Value = cultureCode;

            parameters[15] = new SqlParameter();
            parameters[15].ParameterName = "@p_strSubject";
            parameters[15].Direction = ParameterDirection.Input;
            parameters[15].SqlDbType = SqlDbType.NVarChar;
            parameters[15].Value = subject;

            Connection Conn = new Connection();
            DataSet ds = Conn.ExecuteStoreProcedure("sp_Facade_TraceCopyToListByEmpID", parameters);
            // Unboxed without a null or `DBNull` check, so the procedure is expected to always set
            // `@p_intTotalCount` to an `int`.
            totalCount = (int)parameters[3].Value;

            return ds;
        }

        /// <summary>
        /// 追踪抄送事宜(下载)
        /// </summary>
        public DataSet GetCopyTo_List_DownLoad(string empId, string applicantDeptId, string applicantId, string formKind, string formNo, string dateFrom, string dateTo, string isShowCurrentApprover, string formStatus, string cultureCode, string sortField, string sortDirection)
        {
            formStatus = formStatus.ResumeSingleQuotation().ToSqlListString();
            // Twelve slots, with no paging and no output parameter. Every index from 0 to 11 is
            // filled below.
            SqlParameter[] parameters = new SqlParameter[12];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@p_strEmp_ID";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.VarChar;
            parameters[0].Value = empId;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_strApplicantDeptId";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            // In this method the department filter comes before the applicant filter, matching the
            // order of the method's arguments.
            parameters[1].Value = applicantDeptId;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_strApplicantId";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Value = applicantId;

            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@p_strFormKind";
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Value = formKind;

            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@p_strFormNo";
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = formNo;

            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@p_strCCDateFrom";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = dateFrom;

            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@p_strCCDateTo";
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = dateTo;

            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@p_isShowCurrentApprove";
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].SqlDbType = SqlDbType.NVarChar;
            // The flag is at index 7 here but last in the approve download. Each procedure
            // receives it under `@p_isShowCurrentApprove`.
            parameters[7].Value = isShowCurrentApprover;

            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@p_strStatus";
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].SqlDbType = SqlDbType.NVarChar;
            parameters[8].Value = formStatus;

            parameters[9] = new SqlParameter();
            parameters[9].ParameterName = "@p_strLanguageType";
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].SqlDbType = SqlDbType.NVarChar;
            parameters[9].Value = cultureCode;

            parameters[10] = new SqlParameter();
            parameters[10].ParameterName = "@p_strSortField";
            parameters[10].Direction = ParameterDirection.Input;
            parameters[10].SqlDbType = SqlDbType.NVarChar;
            // The sort field is sent unchanged. The paged copy-to list uppercases it and renames
            // "PREVIOUS_APPROVER" first, so the two can send different values for the same input.
            parameters[10].Value = sortField;

            parameters[11] = new SqlParameter();
            parameters[11].ParameterName = "@p_strSort";
            parameters[11].Direction = ParameterDirection.Input;
            parameters[11].SqlDbType = SqlDbType.NVarChar;
            parameters[11].Value = sortDirection;

            Connection Conn = new Connection();
            // A fresh `Connection` runs the copy-to download procedure, and its `DataSet` is
            // returned without further processing.
            DataSet ds = Conn.ExecuteStoreProcedure("sp_Facade_TraceCopyToListByEmpID_DownLoad", parameters);

            return ds;
        }
    }
}
