/*
 * Reads form design records and builds runtime form tables for a form kind. Most reads are SQL
 * text templates filled by string.Format, with each value passed through EscapeSql so it fits
 * inside a quoted literal. The build and glossary calls use stored procedures with typed
 * parameters instead. Every method opens a new default Connection and returns a DataSet or the
 * procedure's message, so calls share no state and need no fixed order.
 */
using Zallaro.Flower.DBUtility.Database;
using System.Data.SqlClient;
using System.Data;

namespace Zallaro.Flower.DataAccessLayer.FormDesign
{
    /// <summary>
    /// 从表单设计库中抓取表单设计资料，生成表单显示所需的表单表、表单元素表及字段属性表。
    /// </summary>
    public class FormBuild
    {
        /// <summary>
        /// Clears the read-only flag on the page entries of one form kind, skipping pages marked
        /// 'T', for fields whose table uses the inline UI style. {0} appears three times, and all
        /// three take the same escaped form kind.
        /// </summary>
        private const string SQL_UPDATE_INLINE_FIELD_NOT_READONLY
            = @"UPDATE FM_DESIGN_PAGE
                SET FIELD_IS_READONLY=0 
                WHERE  form_kind='{0}' 
                    AND FORM_PAGE<>'T'
                    AND FIELD_ID IN 
                        (select FIELD_ID from fm_design_field f 
                        inner join fm_design_table t on  f.table_name=t.table_name 
                        where f.form_kind='{0}' and t.form_kind='{0}' AND T.UI_Style='inline')";

        /// <summary>
        /// Doubles single quotes so a value can sit inside the '...' literals of the templates in
        /// this class; for example, a'b becomes a''b. A null input is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void UpdateInlineElementNotReadonly(string formKind)
        {
            new Connection().ExecuteSqlNonQuery(string.Format(SQL_UPDATE_INLINE_FIELD_NOT_READONLY, EscapeSql(formKind)));
        }

        /// <summary>
        /// Returns one row per field of a given form kind, table and version, joined to its type
        /// definition. Each subquery keeps a help or label resource key only when a runtime
        /// resource with a non-null value exists for it; otherwise that column is NULL. Rows are
        /// ordered by type_id descending.
        /// </summary>
        private const string SQL_QUERY_ELEMENT
            = @"SELECT
                    (SELECT TOP 1 resource_key
                        FROM   string_resources_runtime
                        WHERE  resource_key = a.field_help_langid
                            AND resource_value IS NOT NULL) AS field_help_langid,
                    (SELECT TOP 1 resource_key
                        FROM   string_resources_runtime
                        WHERE  resource_key = a.field_label_langid
                            AND resource_value IS NOT NULL) AS field_label_langid,
                    a.field_id, a.form_kind, a.field_name, a.field_label, a.field_tip_style,a.field_tip_length,
                    a.field_help, a.field_remark, a.field_default, a.field_is_null,
                    a.field_type, a.changed_on, a.changed_by, a.table_name,
                    a.table_type, a.field_precision, a.field_scale, a.field_source, a.field_source_type,
                    a.field_max_length, a.field_display_format, a.is_datetime,
                    b.type_id, b.type_name, b.type_description, b.type_label,
                    b.type_db, b.type_precision, b.type_validator, b.type_scale,
                    b.type_max_length, b.type_is_field
                FROM fm_design_field_version a 
                INNER JOIN fm_design_type b ON a.field_type = b.type_id 
                    AND a.form_kind = '{0}' 
                    AND a.table_name='{1}'
                    AND a.version='{2}' 				   		   				   
                ORDER BY b.type_id desc";

        /// <summary>
        /// Layout rows for one form kind, page and phase, joined to the field, table and form list
        /// to add ui_style, table_type and layout_type. Because these are inner joins, a page row
        /// whose field, table or form entry is missing is left out. width_type is returned as a
        /// one-character string.
        /// </summary>
        private const string SQL_QUERY_ELEMENT_STATE
            = @"SELECT
                    a.form_kind, a.form_page, a.phase_id, a.field_id, a.field_serial, a.width, a.height, a.field_is_readonly,
                    a.changed_on, a.changed_by, a.field_is_display, a.custom_field_serial, a.custom_field_width, 
                    a.field_is_active,t.ui_style, a.is_custom_grid, f.layout_type ,t.table_type, convert(varchar(1),a.width_type) as width_type
                FROM fm_design_page a 
                INNER JOIN fm_design_field d on d.form_kind = a.form_kind and d.field_id=a.field_id 
                INNER JOIN fm_design_table t on t.form_kind=a.form_kind and t.table_name = d.table_name 
                INNER JOIN fm_form_list f on f.form_kind = a.form_kind 
                WHERE a.form_kind='{0}' AND a.form_page='{1}' AND a.phase_id='{2}'";

        /// <summary>
        /// Table definitions of one form kind, ordered by TABLE_SERIAL so they come back in their
        /// defined sequence.
        /// </summary>
        private const string SQL_QUERY_TABLE
            = @"SELECT
                    a.FORM_KIND, a.TABLE_SERIAL, a.TABLE_NAME, a.TABLE_LABEL, a.TABLE_TYPE, a.EDITABLE_A, a.EDITABLE_V, a.EDITABLE_P, a.UI_STYLE, a.MOBILE_WIDTH_TYPE, a.MOBILE_WIDTH
                FROM FM_DESIGN_TABLE a
                WHERE FORM_KIND= '{0}'
                ORDER BY a.TABLE_SERIAL";

        /// <summary>
        /// Returns each distinct phase id that has layout rows on the given page of the form kind.
        /// </summary>
        private const string SQL_QUERY_FORM_PHASE
            = @"SELECT
                    distinct a.form_kind, a.form_page, a.phase_id
                FROM fm_design_page a
                WHERE a.form_kind='{0}' AND a.form_page='{1}'";

        /// <summary>
        /// {0} is placed into the IN list exactly as given, so the caller must pass a finished list
        /// of quoted keys such as 'KEY_A','KEY_B'. ISNULL turns NULL resource values into blanks,
        /// and every row is tagged GRIDVIEW_COLUMN.
        /// </summary>
        private const string SQL_QUERY_TABLEELEMENT_TITLE
            = @"SELECT
                    G.RESOURCE_KEY AS FIELD_NAME, G.CULTURE_CODE AS LANGUAGE_TYPE,ISNULL(G.RESOURCE_VALUE, '') AS LANGUAGE_VALUE,'GRIDVIEW_COLUMN' AS PROPERTY_TYPE
                FROM STRING_RESOURCES_RUNTIME G
                WHERE RESOURCE_KEY IN ({0})";

        public DataSet GetTables(string formKind, decimal version)
        {
            return new Connection().ExecuteQuery(string.Format(SQL_QUERY_TABLE, EscapeSql(formKind)));
        }

        public DataSet GetPhases(string formKind, string pageKind, decimal version)
        {
            return new Connection().ExecuteQuery(string.Format(SQL_QUERY_FORM_PHASE, EscapeSql(formKind), EscapeSql(pageKind)));
        }

        public DataSet GetTableElementTitles(string titles)
        {
            return new Connection().ExecuteQuery(string.Format(SQL_QUERY_TABLEELEMENT_TITLE, titles));
        }

        /// <summary>
        /// 依表单类别、表单版本及表名，取出表单设计中的字段信息
        /// </summary>
        /// <param name="formKind">表单类别</param>
        /// <param name="verision">表单版本</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public DataSet GetElements(string formKind, decimal verision, string tableName, string languageType)
        {
            // The string array is passed as string.Format's argument list, filling {0} to {2} in
            // order. The version is formatted with decimal.ToString(), which keeps the value's
            // scale: 2.0m gives '2.0' while 2m gives '2', and that text must match the stored
            // version column.
            return new Connection().ExecuteQuery(
                string.Format(SQL_QUERY_ELEMENT, new string[] { EscapeSql(formKind), EscapeSql(tableName), EscapeSql(verision.ToString()), EscapeSql(languageType) }));
        }

        public DataSet GetElementStates(string formKind, decimal version, string pageKind, string formPhase)
        {
            // The three escaped values fill the form kind, page and phase placeholders in that
            // order.
            return new Connection().ExecuteQuery(string.Format(SQL_QUERY_ELEMENT_STATE, EscapeSql(formKind), EscapeSql(pageKind), EscapeSql(formPhase)));
        }

        public string BuildFormTable(string formKind, decimal version)
        {
            SqlParameter[] parms = new SqlParameter[3];
            parms[0] = new SqlParameter("@formkind", System.Data.SqlDbType.NVarChar, 2000);
            parms[0].Value = formKind;
            parms[1] = new SqlParameter("@version", System.Data.SqlDbType.Decimal);
            parms[1].Value = version;
            parms[2] = new SqlParameter("@message", System.Data.SqlDbType.NVarChar, 2000);
            parms[2].Direction = System.Data.ParameterDirection.Output;
            // The output parameter's Value is set only when ExecuteStoreProcedureNonQuery returns,
            // so the message is read on the next line.
            new Connection().ExecuteStoreProcedureNonQuery("usp_FormDesign_BuildFormTable", parms);
            return parms[2].Value.ToString();
        }

        /// <summary>
        /// 取得表单字典
        /// </summary>
        /// <param name="formKind"></param>
        /// <returns></returns>
        public DataSet GetGlossaryByKind(string formKind)
        {
            // @formkind is NVarChar with no explicit Size, so ADO.NET infers the size from the
            // value that is sent.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter("@formkind", System.Data.SqlDbType.NVarChar);
            parms[0].Value = formKind;
            return new Connection().ExecuteStoreProcedure("usp_FormDesign_GetGlossaryByKind", parms);
        }

        /// <summary>
        /// 取得表单约束字典
        /// </summary>
        /// <param name="formKind"></param>
        /// <returns></returns>
        public DataSet GetConstraintGlossaryByKind(string formKind)
        {
            // Same single-parameter call as GetGlossaryByKind, pointed at the constraint glossary
            // procedure.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter("@formkind", System.Data.SqlDbType.NVarChar);
            parms[0].Value = formKind;
            return new Connection().ExecuteStoreProcedure("usp_FormDesign_GetConstraintGlossaryByKind", parms);
        }
    }
}
