/*
 * Builds a database script that copies a form's definition and flow rows, writes it to a .sql file
 * and returns that file's path. ExportFormFlowScript picks a table-list config by export type,
 * then joins a header and a body from either the SQL Server or the Oracle builders, depending on
 * ApplicationConfig.DatabaseType. The body builders share m_FlowDal, which reads each configured
 * table's rows back as statements. On Oracle the header opens a PL/SQL block that the caller must
 * close, either with a plain COMMIT; END; or with a layout block whose large text is split by
 * ProcessNCLOB. WriteScriptToFile is the last step.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.Facade
{
	public class FlowFacade
	{
	    /// <summary>
	    /// Shared by both body builders: each configured table is read through GetInsertSql, and
	    /// the first column of every returned row is emitted as a statement.
	    /// </summary>
	    private Zallaro.Flower.DataAccessLayer.Engine.Flow m_FlowDal = new Zallaro.Flower.DataAccessLayer.Engine.Flow();

	    public FlowFacade()
	    {
	    }


	    #region 导出相关代码

	    /// <summary>
	    /// Returns the written file's path, or an empty string when FormKind is null or empty or
	    /// the config cannot be loaded. Example: "FormDefineCurrent" on Oracle loads
	    /// CopyFormConfig.xml and builds the header and body, then appends the layout block instead
	    /// of the plain COMMIT; END;.
	    /// </summary>
	    public string ExportFormFlowScript(SydaDor.GAIA.BPM.Model.FormFlowExportParamModel model)
	    {
	        StringBuilder strBuilder = new StringBuilder();

	        string formKind = model.FormKind;
	        string muid = model.Muid;
	        decimal version = model.Version;

	        if (string.IsNullOrEmpty(formKind))
	        {
	            return string.Empty;
	        }

	        string configFileFullPath = string.Empty;
	        // Only the exact, case-sensitive texts "All" and "FormDefineCurrent" pick the first
	        // two configs; any other value, null included, falls through to the flow-only config.
	        if (string.Equals(model.ExportContentType, "All"))
	        {
	            configFileFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"XSL\CopyFormFlowConfig.xml");
	        }
	        else if (string.Equals(model.ExportContentType, "FormDefineCurrent"))
	        {
	            configFileFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"XSL\CopyFormConfig.xml");
	        }
	        else
	        {
	            configFileFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"XSL\CopyFlowConfig.xml");
	        }
	        CopyFlowConfig copyFlowConfig = XmlSerializeHelper.LoadXml<CopyFlowConfig>(configFileFullPath);

	        if (copyFlowConfig == null)
	        {
	            return string.Empty;
	        }

	        // 只导出“当前版本表单定义”的数据库脚本
	        bool isResetFormVersion = string.Equals(model.ExportContentType, "FormDefineCurrent");

	        // Only the exact text "SQLServer" selects the SQL Server builders; every other
	        // DatabaseType gets the Oracle ones, and isResetFormVersion reaches only the SQL
	        // Server body.
	        if (ApplicationConfig.DatabaseType == "SQLServer")
	        {
	            strBuilder.Append(GetScriptHeaderSql(formKind, muid, version));
	            strBuilder.Append(GetScriptBodySql(formKind, muid, version, copyFlowConfig, isResetFormVersion));
	        }
	        else
	        {
	            strBuilder.Append(GetScriptHeaderOracle(formKind, muid, version));
	            strBuilder.Append(GetScriptBodyOracle(formKind, muid, version, copyFlowConfig));
	        }
	        

	        //特殊处理ORACLE中NCLOB数据类型的表字段内容，NCLOB类型的数据内容长度最大值为32767
	        //ORACLE 平台下导出当前版数据库脚本的情况下才处理
	        if (ApplicationConfig.DatabaseType == "Oracle" && string.Equals(model.ExportContentType, "FormDefineCurrent"))
	        {
	            //PLSQL 块处理大值数据
	            string sqlForPageDigitalClob = @"                          
                            DECLARE page_a_layout NCLOB; 
                            page_v_layout NCLOB;   
                            page_p_layout NCLOB; 
                            page_t_layout NCLOB; 
                            page_a_layout_origin NCLOB; 
                            page_v_layout_origin NCLOB; 
                            page_p_layout_origin NCLOB; 
                            page_t_layout_origin NCLOB; 
        
                            BEGIN

                                {0}
                                {1}

                                {2}
                                {3}

                                {4}
                                {5}

                                {6}
                                {7}
                            END;
                            
                            COMMIT;
                            END;
                                                    ";

	            // A variable stays empty when its page has no layout row, so the matching
	            // placeholder in the block is left blank.
	            string pageALayOut = "", pageVLayOut = "", pagePLayOut = "", pageTLayOut = "";
	            string pageALayOutOrg = "", pageVLayOutOrg = "", pagePLayOutOrg = "", pageTLayOutOrg = "";

	            // Pages A, V, P and T are handled alike: the first row's FORM_LAYOUT and
	            // FORM_LAYOUT_ORIGIN are quote-doubled so they can sit inside PL/SQL string
	            // literals, then turned into update fragments.
	            DataSet ds = new Zallaro.Flower.DataAccessLayer.FormDesign.DesignField().GetFieldDesignLayout(formKind, "A");
	            //A page layout
	            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
	            {
	                //实现原版模式引用 
	                pageALayOutOrg = ds.Tables[0].Rows[0]["FORM_LAYOUT_ORIGIN"].ToString().Replace("'", "''");
	                // ProcessNCLOB receives text that is already escaped and relies on the doubled
	                // quotes when choosing where to split it.
	                pageALayOutOrg = ProcessNCLOB(formKind, "page_a_layout_origin", "form_layout_origin", pageALayOutOrg, "A");
	                pageALayOut = ds.Tables[0].Rows[0]["FORM_LAYOUT"].ToString().Replace("'", "''");
	                pageALayOut = ProcessNCLOB(formKind, "page_a_layout", "form_layout", pageALayOut, "A");
	            }

	            //V Page Layout
	            ds = new Zallaro.Flower.DataAccessLayer.FormDesign.DesignField().GetFieldDesignLayout(formKind, "V");
	            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
	            {
	                //实现原版模式引用 
	                pageVLayOutOrg = ds.Tables[0].Rows[0]["FORM_LAYOUT_ORIGIN"].ToString().Replace("'", "''");
	                pageVLayOutOrg = ProcessNCLOB(formKind, "page_v_layout_origin", "form_layout_origin", pageVLayOutOrg, "V");
	                pageVLayOut = ds.Tables[0].Rows[0]["FORM_LAYOUT"].ToString().Replace("'", "''");
	                pageVLayOut = ProcessNCLOB(formKind, "page_v_layout", "form_layout", pageVLayOut, "V");
	            }
	            //Process Page LayOut
	            ds = new Zallaro.Flower.DataAccessLayer.FormDesign.DesignField().GetFieldDesignLayout(formKind, "P");
	            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
	            {
	                //实现原版模式引用 
	                pagePLayOutOrg = ds.Tables[0].Rows[0]["FORM_LAYOUT_ORIGIN"].ToString().Replace("'", "''");
	                pagePLayOutOrg = ProcessNCLOB(formKind, "page_p_layout_origin", "form_layout_origin", pagePLayOutOrg, "P");
	                pagePLayOut = ds.Tables[0].Rows[0]["FORM_LAYOUT"].ToString().Replace("'", "''");
	                pagePLayOut = ProcessNCLOB(formKind, "page_p_layout", "form_layout", pagePLayOut, "P");
	            }

	            //T page layout
	            ds = new Zallaro.Flower.DataAccessLayer.FormDesign.DesignField().GetFieldDesignLayout(formKind, "T");
	            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
	            {
	                //实现原版模式引用 
	                pageTLayOutOrg = ds.Tables[0].Rows[0]["FORM_LAYOUT_ORIGIN"].ToString().Replace("'", "''");
	                pageTLayOutOrg = ProcessNCLOB(formKind, "page_t_layout_origin", "form_layout_origin", pageTLayOutOrg, "T");
	                pageTLayOut = ds.Tables[0].Rows[0]["FORM_LAYOUT"].ToString().Replace("'", "''");
	                pageTLayOut = ProcessNCLOB(formKind, "page_t_layout", "form_layout", pageTLayOut, "T");
	            }

	            // Replace acts on all text built so far, removing every COMMIT; from the header
	            // and body, so the script's final commit comes from the layout block appended
	            // next.
	            strBuilder.Replace("COMMIT;", "");
	            // The template's DECLARE supplies the NCLOB variables that the fragments assign
	            // to, and its last END; closes the outer block opened by the Oracle header.
	            strBuilder.Append(string.Format(sqlForPageDigitalClob,
	                              pageALayOut, pageALayOutOrg, pageVLayOut, pageVLayOutOrg, pagePLayOut, pagePLayOutOrg, pageTLayOut, pageTLayOutOrg));
	        }
	        else if (ApplicationConfig.DatabaseType != "SQLServer")
	        {
	            // Closes the outer PL/SQL block opened by GetScriptHeaderOracle; SQL Server
	            // scripts open no block and need no closing.
	            strBuilder.Append("\r\nCOMMIT;\r\nEND;");
	        }

	        if (strBuilder != null && strBuilder.Length > 0)
	        {
	            // The header always adds text, so every call that gets past the config load ends
	            // in a written file.
	            return WriteScriptToFile(strBuilder);
	        }
	        else
	        {
	            return string.Empty;
	        }
	    }
	    //The NCLOB data type variable max length is 32767
	    //since the string will change to unicode format automatically the string length is 16383
	    private string ProcessNCLOB(string formKind, string paraName, string fieldName, string page_layout, string pageType)
	    {
	        // Returns PL/SQL fragments for page_layout, each one assigning a piece to the variable
	        // paraName, appending it with || to column fieldName of the fm_design_form_layout row
	        // for formKind and pageType, then committing. Run in order, the fragments rebuild the
	        // whole text. page_layout must already have its quotes doubled, because it is inserted
	        // without further escaping.
	        StringBuilder NClobSQL = new StringBuilder();
	        NClobSQL.Append("--'" + pageType + "' page layout");
	        string sqlClobFrag = @" 
            {0} := '{1}';
            UPDATE fm_design_form_layout SET {2} = {2} || {0} WHERE form_kind='{3}' AND form_page='{4}';
            COMMIT;";

	        // Text that measures over 32000 by GetStringLength is split into chunks; shorter text
	        // becomes a single fragment.
	        if (GetStringLength(page_layout) > 32000)
	        {
	            string temPageData = "";
	            // A 16000-character chunk measures at most 32000 even when every character is
	            // counted twice.
	            int subLength = 16000;
	            int i = 0;
	            int step = 0;
	            int totalLength = 0;

	            //Process Clob
	            totalLength = page_layout.Length;
	            while (i < totalLength)
	            {
	                step = totalLength - i;
	                // step is the remaining length capped at subLength. Example: 40000 characters
	                // give chunks starting at 0, 16000 and 32000, with lengths 16000, 16000 and
	                // 8000.
	                step = step > subLength ? subLength : step;
	                temPageData = page_layout.Substring(i, step);
	                // Every quote in page_layout is doubled, so an odd count of trailing quotes
	                // means the cut falls inside a pair. Example: a chunk ending x' has one
	                // trailing quote, so step drops by one and the whole '' pair moves to the next
	                // chunk.
	                int trailingQuotes = temPageData.Length - temPageData.TrimEnd('\'').Length;
	                if (trailingQuotes % 2 == 1)
	                {
	                    step -= 1;
	                    temPageData = page_layout.Substring(i, step);
	                }
	                NClobSQL.Append(string.Format(sqlClobFrag, paraName, temPageData, fieldName, EscapeSqlLiteral(formKind), EscapeSqlLiteral(pageType)));
	                // i advances by the possibly shortened step, so no character is skipped or
	                // repeated.
	                i += step;
	            }
	        }
	        else
	        {
	            NClobSQL.Append(string.Format(sqlClobFrag, paraName, page_layout, fieldName, EscapeSqlLiteral(formKind), EscapeSqlLiteral(pageType)));
	        }
	        return NClobSQL.ToString();
	    }

	    /// <summary>
	    /// Measures length with non-ASCII characters counted twice: ASCIIEncoding turns each
	    /// character it cannot encode into ? (63), and each such byte adds one more. Example: "ab"
	    /// plus one Chinese character encodes to a, b, ? and returns 4. A literal ? also counts as
	    /// 2. str must not be null.
	    /// </summary>
	    private int GetStringLength(string str)
	    {
	        if (str.Equals(string.Empty))
	        {
	            return 0;
	        }
	        int n = 0;
	        ASCIIEncoding ascii = new ASCIIEncoding();
	        byte[] bytes = ascii.GetBytes(str);
	        for (int i = 0; i <= bytes.Length - 1; i++)
	        {
	            if (bytes[i] == 63)
	            {
	                n += 1;
	            }
	            n += 1;
	        }
	        return n;
	    }

	    /// <summary>
	    /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example a'b
	    /// becomes a''b; null is returned as null.
	    /// </summary>
	    private static string EscapeSqlLiteral(string value)
	    {
	        return value == null ? null : value.Replace("'", "''");
	    }

	    /// <summary>
	    /// Creates the Temp folder under the application base directory if it is absent, then
	    /// writes the script to a file named by IdHelper.New() plus .sql. The file is overwritten
	    /// if present and is written as UTF-16 (Encoding.Unicode). Returns the full path.
	    /// </summary>
	    private string WriteScriptToFile(StringBuilder sqlBuilder)
	    {
	        string tempFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Temp\");
	        if (!Directory.Exists(tempFolder))
	        {
	            Directory.CreateDirectory(tempFolder);
	        }

	        string sqlFile = tempFolder + SydaDor.GAIA.IdHelper.New() + ".sql";
	        using (StreamWriter sw = new StreamWriter(sqlFile, false, System.Text.Encoding.Unicode))
	        {
	            sw.Write(sqlBuilder.ToString());
	            sw.Close();
	        }

	        return sqlFile;
	    }

	    /// <summary>
	    /// Starts the Oracle script with a banner, SET DEFINE OFF and an outer DECLARE/BEGIN that
	    /// stays open for the body. Its inner block selects into v_flag; in the no_data_found
	    /// handler, where v_flag is 0, it inserts a SYSTEM_OBJECTS row for formKind with 0.
	    /// </summary>
	    private StringBuilder GetScriptHeaderOracle(string formKind, string muid, decimal version)
	    {
	        StringBuilder strBuilder = new StringBuilder();
	        strBuilder.Append("/********************************************************************************");
	        strBuilder.AppendFormat("\r\n* FORM : {0}", formKind);
	        // DateTime.Now is written in its default string form, which depends on the current
	        // culture.
	        strBuilder.AppendFormat("\r\n* GENERATE DATE : {0}", DateTime.Now);
	        strBuilder.Append("\r\n********************************************************************************/");
	        // “SET DEFINE OFF;”用于绕开Oracle的变量替换问题。
	        //如果表单中有绑定SQL的情况，执行语句的时候会让你输入这个SQL语句中的参数，上面语句是处理这个问题的
	        strBuilder.Append("\r\nSET DEFINE OFF;");
	        // The block opened here is closed by the layout block, or else by the COMMIT; END;
	        // appended after the body. The header alone is not a complete PL/SQL unit.
	        strBuilder.Append("\r\nDECLARE v_flag number default 0;");
	        strBuilder.Append("\r\nBEGIN");
	        strBuilder.Append("\r\n    BEGIN");
	        strBuilder.Append("\r\n        SELECT 1 INTO v_flag FROM DUAL");
	        strBuilder.AppendFormat("\r\n        WHERE EXISTS(SELECT * FROM SYSTEM_OBJECTS  WHERE OBJECT_TYPE = '{0}');", EscapeSqlLiteral(formKind));
	        strBuilder.Append("\r\n        EXCEPTION WHEN no_data_found");
	        strBuilder.Append("\r\n        THEN");
	        strBuilder.Append("\r\n        v_flag := 0;");
	        strBuilder.Append("\r\n    IF v_flag = 0 THEN");
	        strBuilder.AppendFormat("\r\n        INSERT INTO SYSTEM_OBJECTS VALUES('{0}',0);", EscapeSqlLiteral(formKind));
	        strBuilder.Append("\r\n    END IF;");
	        strBuilder.Append("\r\n    END;");
	        return strBuilder;
	    }

	    /// <summary>
	    /// For each configured table, in list order, emits a delete of the rows matching the
	    /// formatted condition, followed by the generated inserts for the exporting database's
	    /// rows, so the script replaces the target's rows. The gcore. and gbpm. prefixes are
	    /// removed from names and conditions. FM_APPROVE_LIST_FIELD opens a nested BEGIN that only
	    /// FM_MODULE_APPROVE_LIST_FIELD closes, so the config must list both, the first one
	    /// earlier.
	    /// </summary>
	    private StringBuilder GetScriptBodyOracle(string formKind, string muid, decimal version, CopyFlowConfig copyFlowConfig)
	    {
	        StringBuilder strBuilder = new StringBuilder();
	        foreach (FlowTable table in copyFlowConfig.TableList)
	        {
	            string tableName = table.TableName.Replace("gcore.", "").Replace("gbpm.", "");
	            // The template takes {0} as the escaped formKind, {1} as the escaped muid and {2}
	            // as version; prefix removal runs on the template first.
	            string condition = string.Format(table.Condition.Replace("gcore.", "").Replace("gbpm.", ""), EscapeSqlLiteral(formKind), EscapeSqlLiteral(muid), version);
	            if (string.Equals(tableName, "FM_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	            {
	                // FM_APPROVE_LIST_FIELD_OLD is created at run time by EXECUTE IMMEDIATE, and
	                // static PL/SQL cannot name a table that is missing when the block compiles,
	                // so every later statement that uses it is dynamic too.
	                strBuilder.Append(@"
BEGIN
 EXECUTE IMMEDIATE 'CREATE TABLE FM_APPROVE_LIST_FIELD_OLD AS SELECT * FROM FM_APPROVE_LIST_FIELD WHERE 1<>1'; 
");
	                // Every column, FIELD_ID included, of the exporting rows is generated and
	                // redirected into the snapshot, with quotes doubled for the dynamic string, so
	                // the snapshot keeps the exported FIELD_ID values.
	                DataSet logSql = m_FlowDal.GetInsertSql(tableName, tableName, condition, "N", "*");
	                if (logSql != null && logSql.Tables.Count > 0 && logSql.Tables[0].Rows.Count > 0)
	                {
	                    foreach (DataRow row in logSql.Tables[0].Rows)
	                    {
	                        strBuilder.AppendFormat(@"
 EXECUTE IMMEDIATE '{0}';", row[0].ToString().Trim().Replace("FM_APPROVE_LIST_FIELD", "FM_APPROVE_LIST_FIELD_OLD").Replace("'", "''"));
	                    }
	                }
	            }
	            // These two tables go through EXECUTE IMMEDIATE, so the condition's quotes are
	            // doubled inside the literal; the other tables get a plain DELETE.
	            if (string.Equals(tableName, "FM_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase) || string.Equals(tableName, "FM_MODULE_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	            {
	                strBuilder.AppendFormat(@"
 EXECUTE IMMEDIATE 'DELETE FROM {0} {1}';", tableName, condition.Replace("'", "''"));
	            }
	            else
	            {
	                strBuilder.AppendFormat(@"
 DELETE FROM {0} {1};", tableName, condition);
	            }

	            DataSet insertSql = new DataSet();
	            if (string.Equals(tableName, "FM_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	            {
	                // FIELD_ID is left out of the column list, so the re-inserted rows do not
	                // carry the exported FIELD_IDs; the remap below matches rows on FORM_KIND,
	                // FIELD_NAME and MODULE_NAME instead.
	                insertSql = m_FlowDal.GetInsertSql(tableName, tableName, condition, "N", "FORM_KIND,FIELD_NAME,FIELD_DISPLAY_NAME,FIELD_DISPLAY_LENGTH,IS_GLOSSARY,MODULE_NAME");
	            }
	            else
	            {
	                insertSql = m_FlowDal.GetInsertSql(tableName, tableName, condition, "N", "*");
	            }

	            if (insertSql != null && insertSql.Tables.Count > 0 && insertSql.Tables[0].Rows.Count > 0)
	            {
	                foreach (DataRow row in insertSql.Tables[0].Rows)
	                {
	                    if (string.Equals(tableName, "FM_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase) || string.Equals(tableName, "FM_MODULE_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	                    {
	                        strBuilder.AppendFormat(@"
 EXECUTE IMMEDIATE '{0}';", row[0].ToString().Trim().Replace("'", "''"));
	                    }
	                    else
	                    {
	                        strBuilder.AppendFormat(@"
 {0};", row[0].ToString().Trim());
	                    }
	                }
	            }

	            // Runs after the module rows have been inserted with the exported FIELD_IDs. Each
	            // module row matching a snapshot row takes the FIELD_ID of the re-inserted row
	            // with the same FORM_KIND, FIELD_NAME and MODULE_NAME. The snapshot is then
	            // dropped and the nested block is closed.
	            if (string.Equals(tableName, "FM_MODULE_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	            {
	                strBuilder.AppendFormat(@" 
EXECUTE IMMEDIATE '
UPDATE FM_MODULE_APPROVE_LIST_FIELD M
SET (FIELD_ID) = (
SELECT N.FIELD_ID 
FROM FM_APPROVE_LIST_FIELD N INNER JOIN FM_APPROVE_LIST_FIELD_OLD O ON N.FORM_KIND=O.FORM_KIND AND O.FIELD_NAME = N.FIELD_NAME AND O.MODULE_NAME=N.MODULE_NAME 
WHERE O.FIELD_ID=M.FIELD_ID AND O.FORM_KIND=M.TYPE  AND O.MODULE_NAME=M.MODULE_NAME) 
WHERE EXISTS(SELECT FIELD_ID FROM FM_APPROVE_LIST_FIELD_OLD O WHERE O.FIELD_ID=M.FIELD_ID  AND O.FORM_KIND=M.TYPE AND O.MODULE_NAME=M.MODULE_NAME)';
", formKind);
	                strBuilder.Append(@"
 EXECUTE IMMEDIATE 'DROP TABLE FM_APPROVE_LIST_FIELD_OLD'; 
END;
");
	            }

	            // Clears AUTHOR on the form's re-inserted FM_FORM_LIST row.
	            if (string.Equals(tableName, "FM_FORM_LIST", StringComparison.OrdinalIgnoreCase))
	            {
	                strBuilder.AppendFormat(@"
UPDATE FM_FORM_LIST 
SET AUTHOR = ''
WHERE FORM_KIND = '{0}';", EscapeSqlLiteral(formKind));
	            }
	        }

	        return strBuilder;
	    }

	    /// <summary>
	    /// SQL Server counterpart of the Oracle header: a banner, then an IF NOT EXISTS insert of
	    /// the SYSTEM_OBJECTS row for formKind with 0. No block is opened, so nothing needs
	    /// closing.
	    /// </summary>
	    private StringBuilder GetScriptHeaderSql(string formKind, string muid, decimal version)
	    {
	        StringBuilder strBuilder = new StringBuilder();
	        strBuilder.Append("/********************************************************************************");
	        strBuilder.AppendFormat("\r\n* FORM : {0}", formKind);
	        strBuilder.AppendFormat("\r\n* GENERATE DATE : {0}", DateTime.Now);
	        strBuilder.Append("\r\n********************************************************************************/");
	        strBuilder.AppendFormat("\r\nIF NOT EXISTS(SELECT * FROM gbpm.SYSTEM_OBJECTS WHERE OBJECT_TYPE = '{0}')", EscapeSqlLiteral(formKind));
	        strBuilder.AppendFormat("\r\n  INSERT INTO gbpm.SYSTEM_OBJECTS VALUES('{0}', 0)", EscapeSqlLiteral(formKind));
	        return strBuilder;
	    }

	    /// <summary>
	    /// Performs the same delete-then-insert per table as the Oracle body, but keeps the gbpm.
	    /// names and compares the full qualified names. The snapshot is created at
	    /// gbpm.FM_APPROVE_LIST_FIELD and dropped at gbpm.FM_MODULE_APPROVE_LIST_FIELD, so the
	    /// first must come earlier in the config. With isResetFormVersion, the target's existing
	    /// VERSION is kept.
	    /// </summary>
	    private StringBuilder GetScriptBodySql(string formKind, string muid, decimal version, CopyFlowConfig copyFlowConfig, bool isResetFormVersion = false)
	    {
	        StringBuilder strBuilder = new StringBuilder();
	        foreach (FlowTable table in copyFlowConfig.TableList)
	        {
	            string tableName = table.TableName;
	            string condition = string.Format(table.Condition, EscapeSqlLiteral(formKind), EscapeSqlLiteral(muid), version);

	            // 只导出当前版本表单数据
	            if (isResetFormVersion && string.Equals(tableName, "gbpm.FM_FORM_LIST", StringComparison.OrdinalIgnoreCase))
	            {
	                // Captures the target's VERSION before the row is deleted. When no row exists,
	                // SELECT assigns nothing, @version stays NULL and the later update writes 1.0;
	                // a row whose VERSION is NULL yields 1.0 directly.
	                strBuilder.AppendFormat(@"
DECLARE @version NVARCHAR(10);
SELECT @version = ISNULL(VERSION, '1.0') FROM gbpm.FM_FORM_LIST WHERE FORM_KIND = '{0}';", EscapeSqlLiteral(formKind));
	            }

	            if (string.Equals(tableName, "gbpm.FM_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	            {
	                // SELECT INTO with an always-false predicate copies the columns, identity
	                // property included, but no rows; IDENTITY_INSERT ON then lets the generated
	                // statements store the exported identity values explicitly.
	                strBuilder.Append(@"
 SELECT * INTO gbpm.FM_APPROVE_LIST_FIELD_OLD FROM gbpm.FM_APPROVE_LIST_FIELD WHERE 1<>1 
");
	                strBuilder.Append(@"
 SET IDENTITY_INSERT gbpm.FM_APPROVE_LIST_FIELD_OLD ON 
");
	                DataSet logSql = m_FlowDal.GetInsertSql(tableName, tableName, condition, "N", "*");
	                if (logSql != null && logSql.Tables.Count > 0 && logSql.Tables[0].Rows.Count > 0)
	                {
	                    foreach (DataRow row in logSql.Tables[0].Rows)
	                    {
	                        strBuilder.AppendFormat(@"
{0};", row[0].ToString().Trim().Replace("FM_APPROVE_LIST_FIELD", "FM_APPROVE_LIST_FIELD_OLD"));
	                    }
	                }
	                // IDENTITY_INSERT can be on for only one table per session, so it is switched
	                // off before the other inserts.
	                strBuilder.Append(@"
 SET IDENTITY_INSERT gbpm.FM_APPROVE_LIST_FIELD_OLD OFF 
");
	            }

	            // The target's rows are deleted before the re-insert, as in the Oracle body.
	            strBuilder.AppendFormat(@"
DELETE FROM {0} {1};", tableName, condition);

	            DataSet insertSql = new DataSet();
	            if (string.Equals(tableName, "gbpm.FM_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	            {
	                // As in the Oracle body, FIELD_ID is left out of the re-inserted columns.
	                insertSql = m_FlowDal.GetInsertSql(tableName, tableName, condition, "N", "FORM_KIND,FIELD_NAME,FIELD_DISPLAY_NAME,FIELD_DISPLAY_LENGTH,IS_GLOSSARY,MODULE_NAME");
	            }
	            else
	            {
	                insertSql = m_FlowDal.GetInsertSql(tableName, tableName, condition, "N", "*");
	            }
	            if (insertSql != null && insertSql.Tables.Count > 0 && insertSql.Tables[0].Rows.Count > 0)
	            {
	                foreach (DataRow row in insertSql.Tables[0].Rows)
	                {
	                    strBuilder.AppendFormat(@"
{0};", row[0].ToString().Trim());
	                }
	            }

	            if (string.Equals(tableName, "gbpm.FM_MODULE_APPROVE_LIST_FIELD", StringComparison.OrdinalIgnoreCase))
	            {
	                // Remaps FIELD_ID through UPDATE ... FROM: module rows whose FIELD_ID and TYPE
	                // match a snapshot row take the FIELD_ID of the re-inserted row with the same
	                // FIELD_NAME, FORM_KIND and MODULE_NAME.
	                strBuilder.AppendFormat(@"
UPDATE gbpm.FM_MODULE_APPROVE_LIST_FIELD 
    SET FIELD_ID = N.FIELD_ID
    FROM gbpm.FM_APPROVE_LIST_FIELD N, gbpm.FM_APPROVE_LIST_FIELD_OLD O
    WHERE O.FIELD_ID=FM_MODULE_APPROVE_LIST_FIELD.FIELD_ID 
        AND O.FIELD_NAME = N.FIELD_NAME
        AND O.FORM_KIND= N.FORM_KIND 
        AND O.MODULE_NAME=N.MODULE_NAME  
        AND FM_MODULE_APPROVE_LIST_FIELD.TYPE=O.FORM_KIND;
");
	                strBuilder.Append(@"
DROP TABLE gbpm.FM_APPROVE_LIST_FIELD_OLD 
");
	            }

	            if (string.Equals(tableName, "gbpm.FM_FORM_LIST", StringComparison.OrdinalIgnoreCase))
	            {
	                strBuilder.AppendFormat(@"
UPDATE gbpm.FM_FORM_LIST SET AUTHOR = '' WHERE FORM_KIND = '{0}';", EscapeSqlLiteral(formKind));

	                // 只导出当前版本表单数据
	                if (isResetFormVersion)
	                {
	                    // Restores the VERSION captured before the delete, so the re-inserted row
	                    // keeps the target's version rather than the exported one; this relies on
	                    // the DECLARE being in the same batch, since no GO is emitted between
	                    // them.
	                    strBuilder.AppendFormat(@"
UPDATE gbpm.FM_FORM_LIST SET VERSION = ISNULL(@version, '1.0') WHERE FORM_KIND = '{0}';", EscapeSqlLiteral(formKind));
	                }
	            }
	        }

	        return strBuilder;
	    }
	    #endregion
	}

}
