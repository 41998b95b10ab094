/*
 * Wraps the stored procedures and SQL text queries behind a form workflow engine: reading a form's
 * status, filler, applyer and dealers, its display content, action settings, buttons and comment
 * rules, employee attributes and table values, and registering a new form definition. Every public
 * method builds a fresh Connection from the database type given at construction, fills a typed
 * SqlParameter array or composes one SQL string, and runs a single call. Scalar results come back
 * through an output parameter or the procedure's return value, read from the parameter array after
 * the call returns. The database type is the only state the methods share, so they can be called
 * in any order.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using Zallaro.Flower.DBUtility.Database;


namespace Zallaro.Flower.DataAccessLayer.Engine
{
    /// <summary>
    /// Stateless apart from the database type; no connection is kept between calls, so each method
    /// opens its work through a new Connection instance.
    /// </summary>
    public class Form
    {
        /// <summary>
        /// Selects which database the Connection objects target; the parameterless constructor
        /// leaves it at the enum's default value.
        /// </summary>
        private DatabaseType m_databaseType;

        /// <summary>
        /// Leaves m_databaseType at its default, so every call goes to whichever database that
        /// default enum value selects.
        /// </summary>
        public Form()
        {
        }

        /// <summary>
        /// Fixes the target database for all later calls made through this instance.
        /// </summary>
        public Form(DatabaseType databaseType)
        {
            this.m_databaseType = databaseType;
        }

        public string GetFormStatus(string formKind, int formNo)
        {
            SqlParameter[] parms = new SqlParameter[3];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strFormKind";
            // SqlClient cuts an input string longer than Size to that length when sending it, so
            // only the first 30 characters of formKind reach the procedure.
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@intFormNo";
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.Int;
            parms[1].Value = formNo;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@strFormStatus";
            // A variable-length output parameter needs a Size; 10 is the most characters the
            // procedure can hand back here.
            parms[2].Size = 10;
            parms[2].Direction = ParameterDirection.Output;
            parms[2].SqlDbType = SqlDbType.NVarChar;

            Connection connection = new Connection(m_databaseType);
            // The NonQuery call's own result is ignored; the answer is read from parms[2] after
            // the call, which relies on the Connection passing this same array to the command.
            connection.ExecuteStoreProcedureNonQuery("sp_FormEngine_GetFormStatus", parms);

            // A procedure that never assigns the output leaves DBNull.Value, a singleton, so
            // reference comparison is enough to detect it and map it to "".
            if (System.DBNull.Value == parms[2].Value)
            {
                return "";
            }

            return parms[2].Value.ToString();
        }

        public string GetFormFiller(string formKind, int formNo)
        {
            SqlParameter[] parms = new SqlParameter[3];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strFormKind";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@intFormNo";
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.Int;
            parms[1].Value = formNo;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@strFiller";
            // Up to 36 characters come back for the filler.
            parms[2].Size = 36;
            parms[2].Direction = ParameterDirection.Output;
            parms[2].SqlDbType = SqlDbType.NVarChar;

            Connection connection = new Connection(m_databaseType);
            connection.ExecuteStoreProcedureNonQuery("sp_Participant_GetFormFiller", parms);

            if (System.DBNull.Value == parms[2].Value)
            {
                return string.Empty;
            }

            return parms[2].Value.ToString();
        }

        public string GetFormApplyer(string formKind, int formNo)
        {
            SqlParameter[] parms = new SqlParameter[3];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strFormKind";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@intFormNo";
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.Int;
            parms[1].Value = formNo;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@strApplyer";
            parms[2].Direction = ParameterDirection.Output;
            parms[2].SqlDbType = SqlDbType.NVarChar;
            // Setting Size after Direction and type is fine, since only the final property values
            // matter when the command runs.
            parms[2].Size = 36;
            Connection connection = new Connection(m_databaseType);
            connection.ExecuteStoreProcedureNonQuery("sp_Participant_GetFormApplyer", parms);

            if (System.DBNull.Value == parms[2].Value)
            {
                return string.Empty;
            }

            return parms[2].Value.ToString();
        }

        /// <summary>
        /// Reads one column of one employee row by building SQL text: the column name goes through
        /// QuoteIdentifier and the id is embedded as a Unicode literal. Returns the first row's
        /// value as text, or "" when no employee matches.
        /// </summary>
        public string GetEmployeeAttribute(string empId, string columnName)
        {
            // The {0} slot takes the quoted column, the {1} slot sits inside N'...' quotes;
            // WITH(NOLOCK) reads without taking shared locks, so the value may reflect uncommitted
            // changes.
            var strSql = "SELECT {0} FROM AM_EMPLOYEE as a with(nolock) WHERE EMP_ID = N'{1}'";

            // Doubling quotes keeps the id inside its literal, e.g. O'Neil becomes O''Neil; a null
            // id stays null and string.Format renders it as empty, giving EMP_ID = N''.
            string safeEmpId = empId == null ? null : empId.Replace("'", "''");

            Connection connection = new Connection(m_databaseType);
            // Expects the Connection to return a DataSet whose first table holds the result;
            // Tables[0] would throw if it held none.
            DataSet ds = connection.ExecuteQuery(string.Format(strSql, QuoteIdentifier(columnName), safeEmpId));

            if (ds.Tables[0].Rows.Count > 0)
            {
                // The row is indexed by the raw columnName, not the bracketed form, so the name
                // must match the result column's name as SQL Server reports it.
                return ds.Tables[0].Rows[0][columnName].ToString();
            }

            return "";
        }

        /// <summary>
        /// Passes form kind, number and a category (up to 50 characters) to
        /// sp_Participant_GetFormDealer and returns whatever result sets it produces, unmodified.
        /// </summary>
        public DataSet GetFormDealer(string formKind, int formNo, string category)
        {
            SqlParameter[] parms = new SqlParameter[3];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strFormKind";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@intFormNo";
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.Int;
            parms[1].Value = formNo;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@strCategory";
            parms[2].Size = 50;
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.NVarChar;
            parms[2].Value = category;

            Connection connection = new Connection(m_databaseType);

            return connection.ExecuteStoreProcedure("sp_Participant_GetFormDealer", parms);
        }

        /// <summary>
        /// Selects one field from an arbitrary table for the rows whose FORM_NO equals formNo; both
        /// names are bracket-quoted and the whole DataSet is returned.
        /// </summary>
        public DataSet GetTableFiledValue(string fieldName, string tableName, int formNo)
        {
            // formNo is an int, so formatting it yields only digits and an optional minus sign,
            // e.g. 1024 gives WHERE FORM_NO = 1024.
            string strSql = string.Format(@"SELECT {0} FROM {1} WHERE FORM_NO = {2}", QuoteIdentifier(fieldName), QuoteIdentifier(tableName), formNo);
            return new Connection(this.m_databaseType).ExecuteQuery(strSql);
        }

        /// <summary>
        /// Turns a possibly dotted name into bracket-quoted parts. Each part is trimmed, one layer
        /// of surrounding brackets is dropped and any remaining ']' is doubled. Example:
        /// "dbo.[My]Table" splits into "dbo" and "[My]Table", which become "[dbo]" and
        /// "[My]]Table]", joined as "[dbo].[My]]Table]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // A null name is treated as empty, which yields the single part "" and so the result
            // "[]".
            string[] parts = (name ?? string.Empty).Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                // TrimStart and TrimEnd remove every leading '[' and trailing ']', so "[[x]]"
                // becomes "x" before escaping and re-wrapping gives "[x]".
                parts[i] = "[" + parts[i].Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Sends the caller's SQL text unchanged, so the caller composes the full statement; the
        /// bool is whatever ExecuteSqlNonQuery reports.
        /// </summary>
        public bool SaveFormDefault(string sql)
        {
            return new Connection(this.m_databaseType).ExecuteSqlNonQuery(sql);
        }

        /// <summary>
        /// Lists a table's columns and data types from INFORMATION_SCHEMA.COLUMNS, both upper-cased
        /// so callers can compare names case-blind, e.g. a column emp_Name with type nvarchar comes
        /// back as EMP_NAME and NVARCHAR.
        /// </summary>
        public DataSet GetTableSchema(string tableName)
        {
            // Matching is on TABLE_NAME only, so same-named tables in different schemas all
            // contribute rows.
            string strSql = @"SELECT UPPER(COLUMN_NAME) AS COLUMN_NAME, UPPER(DATA_TYPE) AS DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '{0}'";
            // Single quotes are stripped, not doubled, before the name is placed in the literal; a
            // null tableName throws here because Replace is called on it.
            strSql = string.Format(strSql, tableName.Replace("'", ""));
            return new Connection(this.m_databaseType).ExecuteQuery(strSql);
        }

        #region 表单显示相关

        /// <summary>
        /// Feeds form kind, number, region and a BPM flag to
        /// sp_Facade_QueryContentByFormKind_FormNo and returns its result sets; isGaiaBPM is true
        /// unless the caller passes false.
        /// </summary>
        public DataSet QueryFormContentByFormKindFormNo(string formKind, int formNo, string region, bool isGaiaBPM = true)
        {
            string sp_Name = "sp_Facade_QueryContentByFormKind_FormNo";

            SqlParameter[] parms = new SqlParameter[4];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@p_strFormKind";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            // This procedure takes non-Unicode VarChar for kind and region, unlike the NVarChar
            // used elsewhere, so characters outside the server code page are converted on the way
            // in.
            parms[0].SqlDbType = SqlDbType.VarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@p_intFormNo";
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.Int;
            parms[1].Value = formNo;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@p_strRegion";
            parms[2].Size = 10;
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.VarChar;
            parms[2].Value = region;

            parms[3] = new SqlParameter();
            parms[3].ParameterName = "@p_bolIsGaiaBPM";
            parms[3].Direction = ParameterDirection.Input;
            // The bool maps straight onto SQL bit: true sends 1, false sends 0.
            parms[3].SqlDbType = SqlDbType.Bit;
            parms[3].Value = isGaiaBPM;

            Connection connection = new Connection(m_databaseType);

            return connection.ExecuteStoreProcedure(sp_Name, parms);
        }

        /// <summary>
        /// Fetches action configuration for a form kind and action name from
        /// sp_Engine_GetFormActionConfig, with a switch for including system actions; returns the
        /// procedure's result sets.
        /// </summary>
        public DataSet GetFormActionConfig(string formKind, string actionName, bool isIncludeSystemAction)
        {
            SqlParameter[] parms = new SqlParameter[3];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@nvchFormKind";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@nvchActionName";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = actionName;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@isIncludeSystemAction";
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.Char;
            // The procedure expects a one-character flag rather than a bit, so true is sent as "Y"
            // and false as "N".
            parms[2].Value = isIncludeSystemAction ? "Y" : "N";

            Connection connection = new Connection(this.m_databaseType);

            return connection.ExecuteStoreProcedure("sp_Engine_GetFormActionConfig", parms);
        }

        public string GetFormActionPage(string callerId, string callPhaseId, string calledPhaseId, string formKind, int formNo)
        {
            SqlParameter[] parms = new SqlParameter[6];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@p_strCaller_ID";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = callerId;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@p_strCall_Phase_ID";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = callPhaseId;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@p_strCalled_Phase_ID";
            parms[2].Size = 30;
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.NVarChar;
            parms[2].Value = calledPhaseId;

            parms[3] = new SqlParameter();
            parms[3].ParameterName = "@p_strForm_Kind";
            parms[3].Size = 30;
            parms[3].Direction = ParameterDirection.Input;
            parms[3].SqlDbType = SqlDbType.NVarChar;
            parms[3].Value = formKind;

            parms[4] = new SqlParameter();
            parms[4].ParameterName = "@p_intForm_No";
            parms[4].Direction = ParameterDirection.Input;
            parms[4].SqlDbType = SqlDbType.Int;
            parms[4].Value = formNo;

            parms[5] = new SqlParameter();
            parms[5].ParameterName = "@p_strReturnPage";
            parms[5].Size = 50;
            parms[5].Direction = ParameterDirection.Output;
            parms[5].SqlDbType = SqlDbType.NVarChar;

            Connection connection = new Connection(m_databaseType);
            connection.ExecuteStoreProcedureNonQuery("sp_Facade_GetFormActionPage", parms);
            // No DBNull check is needed for a NULL output: DBNull.Value.ToString() returns an
            // empty string.
            string configPage = parms[5].Value.ToString();

            return configPage;
        }

        #region BPM按钮备注定义相关

        /// <summary>
        /// 表单action
        /// </summary>
        public DataSet GetFormButton(string callerId, string callPhaseId, string calledPhaseId, string formKind, int formNo, string formApproveId)
        {
            // Six inputs identify the caller, both phases, the form and its approve id; the
            // procedure's button rows come back as a DataSet.
            SqlParameter[] parms = new SqlParameter[6];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@p_strCaller_ID";
            parms[0].Direction = ParameterDirection.Input;
            // No Size is set for the caller id or the approve id, so SqlClient infers the length
            // from each value sent.
            parms[0].SqlDbType = SqlDbType.VarChar;
            parms[0].Value = callerId;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@p_strCall_Phase_ID";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = callPhaseId;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@p_strCalled_Phase_ID";
            parms[2].Size = 30;
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.NVarChar;
            parms[2].Value = calledPhaseId;

            parms[3] = new SqlParameter();
            parms[3].ParameterName = "@p_strForm_Kind";
            parms[3].Size = 30;
            parms[3].Direction = ParameterDirection.Input;
            parms[3].SqlDbType = SqlDbType.NVarChar;
            parms[3].Value = formKind;

            parms[4] = new SqlParameter();
            parms[4].ParameterName = "@p_intForm_No";
            parms[4].Direction = ParameterDirection.Input;
            parms[4].SqlDbType = SqlDbType.Int;
            parms[4].Value = formNo;

            parms[5] = new SqlParameter();
            parms[5].ParameterName = "@p_strForm_Approve_Id";
            parms[5].Direction = ParameterDirection.Input;
            parms[5].SqlDbType = SqlDbType.NVarChar;
            parms[5].Value = formApproveId;

            Connection connection = new Connection(m_databaseType);

            return connection.ExecuteStoreProcedure("sp_Facade_GetFormButton", parms);
        }

        /// <summary>
        /// Gets the formkind,approveid,button settings
        /// </summary>
        /// <param name="formKind">The form kind</param>
        /// <param name="approveId">The approveid</param>
        /// <param name="button">the button</param>
        /// <returns>a dataset contains formkind, approveid,and button mapping</returns>
        public DataSet GetButtonCommentSetting(string formKind, string approveId, string button)
        {
            // All three keys are NVarChar(30); longer values are cut to 30 characters before the
            // lookup.
            SqlParameter[] parms = new SqlParameter[3];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@formKind";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@approveId";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = approveId;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@button";
            parms[2].Size = 30;
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.NVarChar;
            parms[2].Value = button;

            Connection connection = new Connection(m_databaseType);

            return connection.ExecuteStoreProcedure("sp_Facade_GetButtonCommentSetting", parms);
        }

        #endregion

        /// <summary>
        /// Asks sp_Facade_IsAddComment about a form kind, approve id, opinion and action, and
        /// returns the integer the procedure passes back through its RETURN statement.
        /// </summary>
        public int IsAddComment(string formKind, string approveId, string opinion, string action)
        {
            SqlParameter[] parms = new SqlParameter[5];

            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strFormKind";
            parms[0].Size = 50;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = formKind;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@strApproveId";
            parms[1].Size = 50;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = approveId;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@strOpinion";
            parms[2].Size = 30;
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.NVarChar;
            parms[2].Value = opinion;

            parms[3] = new SqlParameter();
            parms[3].ParameterName = "@strAction";
            parms[3].Size = 30;
            parms[3].Direction = ParameterDirection.Input;
            parms[3].SqlDbType = SqlDbType.NVarChar;
            parms[3].Value = action;

            parms[4] = new SqlParameter();
            // A ReturnValue parameter is filled from the procedure's RETURN statement rather than
            // from a result set, and its name does not have to match anything in the procedure.
            parms[4].ParameterName = "@RETURN_VALUE";
            parms[4].Direction = ParameterDirection.ReturnValue;
            parms[4].SqlDbType = System.Data.SqlDbType.Int;

            Connection connection = new Connection(m_databaseType);

            connection.ExecuteStoreProcedureNonQuery("sp_Facade_IsAddComment", parms);
            // The value goes through ToString before Convert.ToInt32, so an integer return such as
            // 1 converts directly back to 1.
            int ret = System.Convert.ToInt32(parms[4].Value.ToString());

            return ret;
        }

        /// <summary>
        /// Registers a form definition through usp_WebAdmin_AddFormList, sending 44 inputs followed
        /// by one return-value slot, and returns the procedure's RETURN code. Several int arguments
        /// use int.MinValue to mean "no value" and are sent as NULL; strings are sent as given
        /// except where noted below.
        /// </summary>
        public int AddNewForm(
            string strFormKind,
            string strFormNameLangId,
            string strFormName,
            string strSolutionPack,
            string strFormType,
            int intLimitTime,
            int intAlterInterval,
            int intAutoApproveDays,
            int intValidDate,
            string strFormDesc,
            string strFormDescLangId,
            string strLaunchMode,
            string strCulture,
            string strIsActive,
            string strIsAgent,
            string strFormAdmin,
            int intAgentType,
            string strSaveForm,
            int intCloseForm,
            string strPreviewApproveList,
            string strPreviewContent,
            string strBatchProcess,
            string strNeedApprover,
            string strIsCrossServer,
            string strIsCustomForm,
            string strInquirer,
            int intApproverLimitTime,
            int intApproverAlterInterval,
            int intLayoutType,
            string strCustomColumnName,
            int intUIStyle, 
            string strFormLanguages, 
            int intArchiveAfter,
            string strPageVerType,
            string strSysHeaderShow,
            string strSysFooterShow,
            string strModuleStatus,
            string strIsCheckFormSecurity,
            string muid,
            string strIsAutoBusinessCode,
            string strBusinessCodeRule,
            int intIsValidateApprove,
            string strSegment1,
            string strSegment2)
        {
            // 44 input parameters plus the return-value slot; adding or removing a parameter
            // requires changing this count, or the array indexing fails or the return value is
            // read from the wrong slot.
            int intParNum = 45;

            SqlParameter[] parms = new SqlParameter[intParNum];

            // Running cursor into parms; each block fills the current slot and advances it, so the
            // block order fixes each parameter's index.
            int intParCNT = 0;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormKind";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strFormKind;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormNameLangId";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            // Only this string argument has null mapped explicitly to DBNull.Value; every other
            // string is assigned as it arrives.
            if (strFormNameLangId == null)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = strFormNameLangId;
            }
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormName";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strFormName;
            intParCNT++;


            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strSolutionPack";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strSolutionPack;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormType";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strFormType;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intLimitTime";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;

            // int.MinValue is the "not set" sentinel here and for the alter interval, auto-approve
            // days, valid date, approver limit time, approver alter interval and archive-after
            // values, each sent as SQL NULL.
            if (intLimitTime == int.MinValue)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = intLimitTime;
            }

            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intAlterInterval";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            if (intAlterInterval == int.MinValue)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = intAlterInterval;
            }
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intAutoApproveDays";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;

            if (intAutoApproveDays == int.MinValue)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = intAutoApproveDays;
            }
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intValidDate";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            parms[intParCNT].Value = intValidDate;

            // The sentinel check decides the final value, so int.MinValue still ends up as NULL.
            if (intValidDate == int.MinValue)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = intValidDate;
            }
            intParCNT++;




            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormDesc";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strFormDesc;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormDescLangId";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strFormDescLangId;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strLaunchMode";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strLaunchMode;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strCulture";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strCulture;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strIsActive";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strIsActive;
            intParCNT++;


            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strIsAgent";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strIsAgent;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormAdmin";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strFormAdmin;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intAgentType";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            // Agent type, close form, layout type, UI style and the validate-approve flag have no
            // sentinel; int.MinValue would be sent as an ordinary number.
            parms[intParCNT].Value = intAgentType;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strSaveForm";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strSaveForm;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intCloseForm";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            parms[intParCNT].Value = intCloseForm;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strPreviewApproveList";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strPreviewApproveList;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strPreviewContent";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strPreviewContent;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strBatchProcess";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strBatchProcess;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strNeedApprover";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strNeedApprover;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strIsCrossServer";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strIsCrossServer;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strIsCustomForm";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strIsCustomForm;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strInquirer";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strInquirer;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intApproverLimitTime";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            if (intApproverLimitTime == int.MinValue)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = intApproverLimitTime;
            }
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intApproverAlterInterval";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            if (intApproverAlterInterval == int.MinValue)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = intApproverAlterInterval;
            }
            intParCNT++;


            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intLayoutType";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            parms[intParCNT].Value = intLayoutType;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strCustomColumnName";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strCustomColumnName;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intUIStyle";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            parms[intParCNT].Value = intUIStyle;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strFormLanguages";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            // Null, empty and whitespace-only language lists are all normalised to an empty
            // string, so this parameter is never NULL.
            parms[intParCNT].Value = string.IsNullOrWhiteSpace(strFormLanguages) ? string.Empty : strFormLanguages;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intArchiveAfter";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            if (intArchiveAfter == int.MinValue)
            {
                parms[intParCNT].Value = System.DBNull.Value;
            }
            else
            {
                parms[intParCNT].Value = intArchiveAfter;
            }
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strPageVerType";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strPageVerType;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strSysHeaderShow";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strSysHeaderShow;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strSysFooterShow";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strSysFooterShow;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strModuleStatus";
            parms[intParCNT].Direction = ParameterDirection.Input;
            // Sent as fixed-length NChar, unlike the neighbouring NVarChar flags.
            parms[intParCNT].SqlDbType = SqlDbType.NChar;
            parms[intParCNT].Value = strModuleStatus;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strIsCheckFormSecurity";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strIsCheckFormSecurity;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strMuid";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = muid;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strIsAutoBusinessCode";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strIsAutoBusinessCode;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strBusinessCodeRule";
            parms[intParCNT].Direction = ParameterDirection.Input;
            // Non-Unicode VarChar for the business code rule, in contrast to the NVarChar strings
            // around it.
            parms[intParCNT].SqlDbType = SqlDbType.VarChar;
            parms[intParCNT].Value = strBusinessCodeRule;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@intIsValidateApprove";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.Int;
            parms[intParCNT].Value = intIsValidateApprove;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strSegment1";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strSegment1;
            intParCNT++;

            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@strSegment2";
            parms[intParCNT].Direction = ParameterDirection.Input;
            parms[intParCNT].SqlDbType = SqlDbType.NVarChar;
            parms[intParCNT].Value = strSegment2;
            intParCNT++;


            // The last slot, index 44, receives the procedure's RETURN value after execution.
            parms[intParCNT] = new SqlParameter();
            parms[intParCNT].ParameterName = "@RETURN_VALUE";
            parms[intParCNT].Direction = ParameterDirection.ReturnValue;
            parms[intParCNT].SqlDbType = System.Data.SqlDbType.Int;

            Connection connection = new Connection(m_databaseType);

            connection.ExecuteStoreProcedureNonQuery("usp_WebAdmin_AddFormList", parms);
            // intParNum - 1 points at the return-value slot only while the cursor ends there, as
            // it does with all 44 inputs filled.
            int ret = System.Convert.ToInt32(parms[intParNum - 1].Value.ToString());
            return ret;
        }

        #endregion

    }

}
