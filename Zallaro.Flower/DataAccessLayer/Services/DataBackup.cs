/*
 * Moves data from the kernel database into a backup history database by building T-SQL scripts and
 * running them. The constructor reads SMO metadata for both databases: names, default schemas and
 * table collections. Later calls use this metadata to build qualified names, and target names can
 * carry a linked-server prefix. Before any table is copied, CheckTable creates the history table
 * from the source table's SMO script, or aligns its columns with the source. BackupSystemTable
 * replaces a whole history table with the kernel rows. GetFormBound fills backup_service_record
 * with finished forms that are due for backup and returns a pending count per form kind.
 * BackFormByFormKind takes one of those rows, moves that kind's rows in batches and stamps each
 * batch in backup_service_record.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Specialized;

using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;


using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Services
{
    /// <summary>
    /// Summary description for DataBackup.
    /// </summary>
    public class DataBackup
    {

        /// <summary>
        /// Batch marker. It is incremented before each batch is built, so the first batch on an
        /// instance stamps is_backup=2. The value 0 means pending, and the counter is shared by
        /// every BackFormByFormKind call on the same instance.
        /// </summary>
        private int m_BachCount = 1;
        /// <summary>
        /// Batch size for BackFormByFormKind. A value of zero makes the batch arithmetic divide by
        /// zero, which the method catches and logs.
        /// </summary>
        private int m_Limit;

        private string m_SourceDBName;
        private string m_SourceDefaultSchema;
        /// <summary>
        /// SMO table collection read once in the constructor. It is indexed by table name to find a
        /// table's schema and, in CreateTable, to script the table.
        /// </summary>
        private TableCollection m_SourceTables;
        private string m_LinkServer;
        private string m_TargetDBName;
        private string m_TargetDefaultSchema;
        private TableCollection m_TargetTables;

        /// <summary>
        /// Copy scripts and row counts run through kernalConnection, and history tables are reached
        /// through qualified names. DDL, existence checks and identity checks run on
        /// historyConnection.
        /// </summary>
        Connection kernalConnection = new Connection(DatabaseType.KERNAL);
        Connection historyConnection = new Connection(DatabaseType.BACKUP_HISTORY);

        public DataBackup(int limit, string linkServer)
        {
            this.m_Limit = limit;
            this.m_LinkServer = linkServer;

            //Get data source information from kernal connection
            System.Data.SqlClient.SqlConnection sqlSourceConnection = kernalConnection.GetConnection();
            // SMO needs a Microsoft.Data.SqlClient connection, so one is built from the same
            // connection string. The System.Data connection above supplies only the database name
            // used to pick the SMO database.
            Server sourceServer = new Server(new ServerConnection(new Microsoft.Data.SqlClient.SqlConnection(kernalConnection.GetConnectionString())));
            Microsoft.SqlServer.Management.Smo.Database sourceDb = sourceServer.Databases[sqlSourceConnection.Database];

            this.m_SourceDefaultSchema = sourceDb.DefaultSchema;
            this.m_SourceDBName = sourceDb.Name;
            this.m_SourceTables = sourceDb.Tables;

            //Get data target information from history connection
            System.Data.SqlClient.SqlConnection sqlTargetConnection = historyConnection.GetConnection();
            Server targetServer= new Server(new ServerConnection(new Microsoft.Data.SqlClient.SqlConnection(historyConnection.GetConnectionString())));
            Microsoft.SqlServer.Management.Smo.Database targetDb = targetServer.Databases[sqlTargetConnection.Database];

            // The target default schema is the fallback when a history table is not in
            // m_TargetTables, for example a table created after construction.
            this.m_TargetDefaultSchema = targetDb.DefaultSchema;
            this.m_TargetDBName = targetDb.Name;
            this.m_TargetTables = targetDb.Tables; 

        }

        /// <summary>
        /// Create customer type
        /// </summary>
        public void CreateCustomerType()
        {
            // The systypes check makes this idempotent, so repeated calls create the system_code
            // type at most once in the history database.
            string strScript = @"if not exists(select * from systypes where name='system_code') create type [system_code] from [nvarchar](10) not null";
            historyConnection.ExecuteSqlNonQuery(strScript);
        }

        /// <summary>
        /// Backup system table
        /// </summary>
        public ArrayList BackupSystemTable(string tableName)
        {
            // Result shape is [tableName, kernel row count, history row count], with the counts as
            // strings. On failure the exception is logged rather than rethrown, and the list comes
            // back with whatever had been added, possibly nothing.
            ArrayList recordCount = new ArrayList();

            try
            {
                //Check backup table
                if (!CheckTable(tableName))
                {
                    throw new Exception("Check Table [ " + tableName + " ] failed;please check !");
                }

                //Get columns need to backup
                string columns = "";

                ArrayList columnArray = new ArrayList();
                columnArray = GetTableColumns(tableName, DatabaseType.KERNAL);
                // Produces bracketed column names from the kernel table, comma separated and in
                // ordinal order.
                columns = ConvertColumns(columnArray);

                if (columns == "")
                {
                    columns = " * ";
                }

                StringBuilder deleteScript = new StringBuilder();
                // The whole history table is emptied and refilled, so the target ends up as a full
                // copy of the source rather than an append.
                deleteScript.AppendFormat("delete {0};", GetTargetTableName(tableName, true));

                StringBuilder updateScript = new StringBuilder();
                updateScript.AppendFormat("insert into {0}({1}) select {1} from {2}",
                    GetTargetTableName(tableName, true), columns, GetSourceTableName(tableName));

                // With xact_abort on, a run-time error ends the batch instead of letting the
                // insert run after a failed delete, or the other way round.
                StringBuilder script = new StringBuilder("set xact_abort on;");
                script.Append(deleteScript.ToString() + updateScript.ToString());

                Const.LogInfor(tableName + " backup script: " + script);
                // Runs on the kernel connection. The history table is addressed by a three- or
                // four-part name, so the kernel server must be able to reach the history database.
                kernalConnection.ExecuteSqlNonQuery(script.ToString());

                // An empty condition counts whole tables on both sides, which lets the result
                // compare source and copy.
                int kernelCount = this.GetTableRecordCount(tableName, "", DatabaseType.KERNAL);
                int historyCount = this.GetTableRecordCount(tableName, "", DatabaseType.BACKUP_HISTORY);


                recordCount.Add(tableName);
                recordCount.Add(kernelCount.ToString());
                recordCount.Add(historyCount.ToString());

                return recordCount;
            }
            catch (Exception ex)
            {
                Const.Log("Backup Table [ " + tableName + " ] exception:" + ex.ToString());
                return recordCount;
            }
        }

        /// <summary>
        /// Get Form Bound
        /// </summary>
        public DataSet GetFormBound()
        {
            try
            {
                // Rebuilds backup_service_record from scratch. It takes finished forms, meaning
                // end_date is set. Status RF or RJ qualifies for any kind with valid_date > 0. AP
                // qualifies only for kinds with close_form = 0, and CL only for kinds with
                // close_form > 0. A form is kept only when more days than its kind's valid_date
                // have passed since end_date. For example, with valid_date 30, a form ended 31
                // days before gbpm.udf_get_system_date() is kept (31 > 30), while one ended 30
                // days before is not. New rows start with is_backup = 0.
                string sql = string.Format(@"
 delete {0}
 insert into {0}(form_kind,form_no,backup_date,is_backup)
    select a.form_kind,a.form_no,gbpm.udf_get_system_date() as backup_date,0
        from
        (
            select form_kind,form_no,end_date
            from {1}
            where end_date is not null
            and (form_status='RF'or form_status='RJ')
            and form_kind in (select distinct form_kind from {2} where valid_date > 0)
            union
            select form_kind,form_no,end_date
            from {1}
            where end_date is not null and form_status='AP' and form_kind in (select distinct form_kind from {2} where close_form=0 and valid_date > 0)
            union
            select form_kind,form_no,end_date
            from {1}
            where end_date is not null and form_status='CL' and form_kind in (select distinct form_kind from {2} where close_form>0 and valid_date > 0)
        ) a,fm_form_list l
        where a.form_kind=l.form_kind and l.valid_date<datediff(d,end_date,gbpm.udf_get_system_date())
        order by a.form_kind,a.form_no ", GetSourceTableName("backup_service_record"),
GetSourceTableName("fm_form_header"), GetSourceTableName("fm_form_list"));

                this.kernalConnection.ExecuteSqlNonQuery(sql);

                // Returns one row per form kind, with columns form_kind and count.
                // BackFormByFormKind reads exactly these two columns.
                sql = string.Format(@"select form_kind,count(form_no) as count
                                        from {0}
                                        where is_backup=0
                                        group by form_kind
                                        order by form_kind", GetSourceTableName("backup_service_record"));

                DataSet ds = this.kernalConnection.ExecuteQuery(sql);

                return ds;
            }
            catch
            {
                // Unlike the backup methods, failures here go to the caller.
                throw;
            }
        }

        /// <summary>
        /// Backup form by form kind
        /// </summary>
        public ArrayList BackFormByFormKind(DataRow formKindDataRow)
        {
            // Result shape is [formKind, table list]. Each table entry carries its kernel and
            // history row counts, summed over all batches at indexes 3 and 4. On failure it may be
            // empty.
            ArrayList recordCount = new ArrayList();

            string formKind = formKindDataRow["form_kind"].ToString();

            try
            {
                int totalCount = Convert.ToInt32(formKindDataRow["count"]);

                Const.LogInfor(DateTime.Now + " Backup Form [ " + formKind + " ] begin.......");

                //Get Backup Tables
                ArrayList tables = new ArrayList();
                // CheckTable runs for every involved table here, once, before any batch. A schema
                // problem therefore stops the kind before any data moves.
                tables = GetFormBackupTables(formKind);

                //Backup by bach
                int partialBatchCount = 1;

                // Example: totalCount 250 with m_Limit 100 gives 250/100 = 2 full batches and a
                // remainder of 50. partialBatchCount stays 1, so 3 iterations run. With totalCount
                // 200 it becomes 0, so 2 iterations run.
                if (totalCount % m_Limit == 0)
                {
                    partialBatchCount = 0;
                }

                for (int i = 0; i < totalCount / m_Limit + partialBatchCount; i++)
                {
                    int limit = m_Limit;

                    StringBuilder script = new StringBuilder("set xact_abort on;");


                    // Only the final iteration of a kind with a remainder takes the remainder,
                    // here 50.
                    if (partialBatchCount == 1 && i == (totalCount / m_Limit))
                    {
                        limit = totalCount % m_Limit;
                    }

                    StringBuilder selectSql = new StringBuilder();
                    // An open subquery that picks the lowest pending form numbers. The next line
                    // closes it. Each batch finds new forms only because the previous batch
                    // stamped its rows with a nonzero is_backup.
                    selectSql.AppendFormat("(select top {0} form_no from {1} ", limit.ToString(), GetSourceTableName("backup_service_record"));

                    StringBuilder condition = new StringBuilder();
                    condition.AppendFormat("{0} where form_kind='{1}' and is_backup=0 order by form_kind,form_no)", selectSql, EscapeSqlLiteral(formKind));

                    StringBuilder conditionHeader = new StringBuilder();
                    // conditionHeader filters on both form_kind and form_no. It is used for "C"
                    // tables and for stamping backup_service_record.
                    conditionHeader.AppendFormat(" where form_kind='{0}' and form_no in {1}", EscapeSqlLiteral(formKind), condition);

                    // The prefix is inserted only after conditionHeader has copied the bare
                    // subquery. From here on, condition filters on form_no alone and serves the
                    // "F" tables.
                    condition.Insert(0, "where form_no in ");

                    // Gives this batch a marker no earlier batch on this instance has used.
                    m_BachCount++;
                    for (int j = 0; j < tables.Count; j++)
                    {
                        ArrayList aTable = new ArrayList();
                        aTable = (ArrayList)tables[j];

                        string sqlCondition = condition.ToString();

                        // "C" tables (fm_form_header, fm_form_approve) are filtered by kind and
                        // number. The related "F" tables are filtered by form number only.
                        if (aTable[0].ToString() == "C")
                        {
                            sqlCondition = conditionHeader.ToString();
                        }

                        //Set identity
                        string beginIdentity = "";
                        string endIdentity = "";

                        string databaseTable = aTable[1].ToString();

                        string columns = aTable[2].ToString();

                        // Index 5 holds the identity flag set by AddTableToForm. It allows
                        // explicit identity values to be inserted into the history table, and is
                        // turned off again after the insert.
                        if ((bool)aTable[5])
                        {
                            beginIdentity = " set identity_insert " + GetTargetTableName(databaseTable, false) + " on;";
                            endIdentity = " set identity_insert " + GetTargetTableName(databaseTable, false) + " off;";
                        }
                        else
                        {
                            beginIdentity = "";
                        }

                        //Delete data from kernel database if success,insert into history database
                        script.AppendFormat(@"{0} insert into {1}({2}) select {2} from {4} {3};delete {4} {3};{5}",
                                    beginIdentity, GetTargetTableName(databaseTable, true),
                                    columns, sqlCondition,
                                    GetSourceTableName(databaseTable), endIdentity);

                        //Update backup service 
                        if (j == tables.Count - 1)
                        {
                            // Appended once, after the last table. The list always holds at least
                            // the two "C" tables, so every batch script ends by stamping its forms
                            // with m_BachCount.
                            script.AppendFormat(@"{0} update {3} set is_backup={1} {2};", string.Empty,
                                m_BachCount.ToString(), conditionHeader, GetSourceTableName("backup_service_record"));
                        }
                    }

                    // The kernel count uses the pending subquery and runs before the script, so it
                    // counts the rows about to move.
                    StringBuilder conditionTableCountKernel = new StringBuilder();
                    conditionTableCountKernel.AppendFormat("{0} where form_kind='{1}' and is_backup=0 order by form_kind,form_no)",
                        selectSql, EscapeSqlLiteral(formKind));

                    StringBuilder conditionTableCountHistory = new StringBuilder();
                    // The history count runs after the script and selects forms by this batch's
                    // marker, so it counts the rows that arrived.
                    conditionTableCountHistory.AppendFormat("{0} where is_backup={1})", selectSql, m_BachCount.ToString());

                    tables = GetTableRecordCount(formKind, tables, DatabaseType.KERNAL, conditionTableCountKernel.ToString());

                    // On failure the exception is caught below and the remaining batches are
                    // skipped. Batches that already committed stay moved.
                    if (!kernalConnection.ExecuteTransactionQuery(script.ToString()))
                    {
                        throw new Exception("Backup batch failed: " + script);
                    }

                    tables = GetTableRecordCount(formKind, tables, DatabaseType.BACKUP_HISTORY, conditionTableCountHistory.ToString());

                    Const.LogInfor("Script : " + script);
                }

                recordCount.Add(formKind);
                recordCount.Add(tables);

                return recordCount;
            }
            catch (Exception ex)
            {
                Const.Log("Backup Form [ " + formKind + " ] exception:" + ex.ToString());
                return recordCount;
            }
            finally
            {
                // Runs whether the kind succeeded or failed, so every begin message has a matching
                // complete message.
                Const.LogInfor(DateTime.Now + " Backup Form [ " + formKind + " ] complete.......");
            }
        }

        /// <summary>
        /// Convert management string
        /// </summary>
        private string GetSourceTableName(string tableName)
        {
            // Falls back to the default schema when the table is not in the collection read at
            // construction. Result is "[db].schema.table", with schema and table left unbracketed.
            string schema = null != this.m_SourceTables[tableName] ? this.m_SourceTables[tableName].Schema : this.m_SourceDefaultSchema;

            return "[" + this.m_SourceDBName + "]." + schema + "." + tableName;
        }

        /// <summary>
        /// Gets the name of the target table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="isIncludeLinkServer">if set to <c>true</c> [is include link server].</param>
        private string GetTargetTableName(string tableName, bool isIncludeLinkServer)
        {
            // Works like GetSourceTableName for the history side. Example: with m_LinkServer
            // "SRV", database "HDB" and schema dbo, table t becomes "[SRV].[HDB].dbo.t". When the
            // link server is blank or "LOCAL" (any case), or isIncludeLinkServer is false, it
            // becomes "[HDB].dbo.t".
            string schema = null == this.m_TargetTables[tableName] ? this.m_TargetDefaultSchema : this.m_TargetTables[tableName].Schema;

            string linkServerPart = string.Empty;

            if (isIncludeLinkServer)
            {
                if (!string.IsNullOrWhiteSpace(m_LinkServer)
                    && !string.Equals(m_LinkServer, "LOCAL", StringComparison.OrdinalIgnoreCase))
                {
                    linkServerPart = "[" + m_LinkServer + "].";
                }
            }

            return string.Format("{0}[{1}]." + "{2}.{3}", linkServerPart, this.m_TargetDBName, schema, tableName);
        }

        /// <summary>
        /// Escape a value used as a literal in a sql string
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so the value stays inside a quoted literal, for example a'b
            // becomes a''b. Null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Check backup table
        /// </summary>
        private bool CheckTable(string tableName)
        {
            //Check table exist or not,and create it if it is not exist
            if (ExistTable(tableName))
            {
                // An existing history table is aligned with the source. A missing one is created
                // from the source's script.
                return SameTable(tableName);
            }
            else
            {
                return CreateTable(tableName);
            }
        }

        /// <summary>
        /// Make sure the backup table is exist
        /// </summary>
        private bool ExistTable(string tableName)
        {
            try
            {
                // Looks only in the history database and counts only user tables. The bracketed
                // name resolves through the connection's default schema.
                string sql = string.Format(@"select * from sysobjects where id = object_id(N'[{0}]') and objectproperty(id, N'IsUserTable') = 1", EscapeSqlLiteral(tableName));
                DataSet ds = historyConnection.ExecuteQuery(sql);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Compare the structure of backup table in source and target database
        /// </summary>
        private bool SameTable(string tableName)
        {
            try
            {
                //Get source table
                ArrayList sourceTable = new ArrayList();
                ArrayList targetTable = new ArrayList();

                // Both lists hold [bracketed name, data type, length] per column. Names and types
                // are compared case-insensitively, and lengths as exact strings.
                sourceTable = GetTableColumns(tableName, DatabaseType.KERNAL);
                targetTable = GetTableColumns(tableName, DatabaseType.BACKUP_HISTORY);

                string databaseTable = GetTargetTableName(tableName, false);

                string columnName = "";
                string columnType = "";
                string columnLength = "";

                StringBuilder script = new StringBuilder();

                //compare the column of table
                for (int i = 0; i < sourceTable.Count; i++)
                {
                    // Match codes: 0 means no history column with this name, 1 means the type
                    // differs, 2 means the type matches but the length differs, and 3 means
                    // identical.
                    int result = 0;

                    ArrayList aColumnSource = new ArrayList();
                    aColumnSource = (ArrayList)sourceTable[i];
                    columnName = aColumnSource[0].ToString();
                    columnType = aColumnSource[1].ToString();
                    columnLength = aColumnSource[2].ToString();

                    for (int j = 0; j < targetTable.Count; j++)
                    {
                        ArrayList aColumnTarget = new ArrayList();
                        aColumnTarget = (ArrayList)targetTable[j];

                        if (columnName.ToUpper() == aColumnTarget[0].ToString().ToUpper())
                        {
                            if (columnType.ToUpper() == aColumnTarget[1].ToString().ToUpper())
                            {
                                if (columnLength == aColumnTarget[2].ToString())
                                {
                                    result = 3;
                                    break;
                                }
                                else
                                {
                                    result = 2;
                                    break;
                                }

                            }
                            else
                            {
                                result = 1;
                                break;
                            }
                        }

                    }

                    //Add column
                    if (result == 0)
                    {
                        // Added columns are nullable so existing history rows stay valid. A length
                        // of 0, which GetTableColumns uses for types without a character length,
                        // omits the parentheses. Example: nvarchar with length 50 gives "add [c]
                        // nvarchar (50) null".
                        script.AppendFormat("alter table {0} add {1} {2} {3} null \n ",
                            databaseTable, columnName, columnType, columnLength == "0" ? "" : "(" + columnLength + ")");
                    }

                    //Alter column type
                    if (result == 1)
                    {
                        // A type change runs at once and on its own, so a failed conversion turns
                        // into a message naming the exact column. Adds and length changes are
                        // queued and run together at the end.
                        try
                        {
                            StringBuilder tmp = new StringBuilder();

                            tmp.AppendFormat("alter table {0} alter column {1} {2} {3} null \n ", databaseTable, columnName,
                            columnType, columnLength == "0" ? "" : "(" + columnLength + ")");
                            historyConnection.ExecuteSqlNonQuery(tmp.ToString());
                        }
                        catch
                        {

                            throw new Exception("Type changed on [ " + databaseTable + " ]." + columnName + "; please convert the data and alter the column manually!");
                        }
                    }

                    //Alter column length
                    if (result == 2)
                    {
                        script.AppendFormat(" alter table {0} alter column {1} {2} {3} null \n ", databaseTable, columnName,
                            columnType, columnLength == "0" ? "" : "(" + columnLength + ")");
                    }
                }

                //compare the column of table if the column is not exist in one table
                for (int i = 0; i < targetTable.Count; i++)
                {
                    // Any history column with no source column of that name is altered to nullable
                    // with its current type. Inserts whose column list leaves it out then do not
                    // fail.
                    int result = -1;

                    ArrayList aColumnTarget = new ArrayList();
                    aColumnTarget = (ArrayList)targetTable[i];
                    columnName = aColumnTarget[0].ToString();
                    columnType = aColumnTarget[1].ToString();
                    columnLength = aColumnTarget[2].ToString();

                    for (int j = 0; j < sourceTable.Count; j++)
                    {
                        ArrayList aColumnSource = new ArrayList();
                        aColumnSource = (ArrayList)sourceTable[j];

                        if (columnName.ToUpper() == aColumnSource[0].ToString().ToUpper())
                        {
                            result = 11;
                            break;
                        }
                    }

                    //Alter column length
                    if (result == -1)
                    {
                        script.AppendFormat(" alter table {0} alter column {1} {2} {3} null \n ", databaseTable, columnName,
                        columnType, columnLength == "0" ? "" : "(" + columnLength + ")");
                    }
                }


                // The queued script runs only if at least one add or alter was queued.
                if (script.ToString() != "")
                {
                    historyConnection.ExecuteSqlNonQuery(script.ToString());
                }

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Create table
        /// </summary>
        private bool CreateTable(string tableName)
        {
            try
            {
                // Uses the collection read at construction. The table must exist in the kernel
                // database under this name.
                Table sourceTable = this.m_SourceTables[tableName];

                StringCollection scripts = ((TableViewTableTypeBase)sourceTable).Script();

                string tableScript = string.Empty;
                foreach (string script in scripts)
                {
                    tableScript = tableScript + script + "\n";
                }

                // Removes every "[schema]." occurrence, so the table is created in the history
                // connection's default schema.
                tableScript = tableScript.Replace("[" + sourceTable.Schema + "].", "");
                historyConnection.ExecuteSqlNonQuery(tableScript);

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get value of the table columns
        /// </summary>
        private ArrayList GetTableColumns(string tableName, DatabaseType type)
        {
            try
            {
                // Reads information_schema on whichever database `type` selects. A missing
                // character_maximum_length is reported as 0.
                string sql = @"select ordinal_position as position,
                                    column_name,
                                    data_type,
                                    case when character_maximum_length is null then 0
                                         else character_maximum_length
                                    end as length
                                from information_schema.columns
                                where table_name = '{0}'
                                order by position";

                sql = string.Format(sql, EscapeSqlLiteral(tableName));

                Connection connection = new Connection(type);
                DataSet ds = connection.ExecuteQuery(sql);

                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count <= 0)
                {
                    // Returns null rather than an empty list when the table has no columns or does
                    // not exist.
                    return null;
                }

                ArrayList alInfo = new ArrayList();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    ArrayList aColumn = new ArrayList();
                    // Names are bracketed here, so later scripts can use them directly as column
                    // identifiers.
                    aColumn.Add("[" + row["column_name"].ToString() + "]");
                    aColumn.Add(row["data_type"].ToString());
                    aColumn.Add(row["length"].ToString());

                    alInfo.Add(aColumn);

                }

                return alInfo;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get the tables need to backup 
        /// </summary>
        private ArrayList GetBackupTablesByForm(string formKind)
        {
            try
            {
                //Get form config
                string sql = string.Format(@"select distinct table_name   
                                                 from {0}  
                                                 where form_kind='{1}' and field_catalog<>'PARA'  ", GetSourceTableName("fm_form_field"), EscapeSqlLiteral(formKind));

                DataSet dsResult = kernalConnection.ExecuteQuery(sql);

                if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
                {
                    ArrayList tables = new ArrayList();

                    foreach (DataRow row in dsResult.Tables[0].Rows)
                    {
                        tables.Add(row["table_name"].ToString());
                    }

                    return tables;
                }
                else
                {
                    // Null, not an empty list, when the kind has no such tables.
                    // GetFormBackupTables checks for this.
                    return null;
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Add table to form
        /// </summary>
        private ArrayList AddTableToForm(ArrayList tableList, string tableName, string type)
        {
            try
            {
                string columnNames = "";

                //Check backup table
                if (!CheckTable(tableName))
                {
                    throw new Exception("Check Table [ " + tableName + " ] failed;please check !");
                }

                //Get columns need to backup
                ArrayList tableArray = GetTableColumns(tableName, DatabaseType.KERNAL);

                columnNames = ConvertColumns(tableArray);

                // Entry layout: [0] "C" or "F", [1] table name, [2] column list, [3] kernel count,
                // [4] history count, [5] identity flag. The counts start as boxed ints because
                // GetTableRecordCount unboxes them as int.
                ArrayList aTable = new ArrayList();
                aTable.Add(type);
                aTable.Add(tableName);
                aTable.Add(columnNames);
                aTable.Add(0);
                aTable.Add(0);

                bool hasIdentity = false;
                // ident_seed returns NULL when the history table has no identity column, so a
                // non-null value marks a table that needs identity_insert.
                DataSet ds = historyConnection.ExecuteQuery("select ident_seed('" + GetTargetTableName(tableName, false) + "')");

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0
                    && ds.Tables[0].Rows[0][0] != System.DBNull.Value)
                {
                    hasIdentity = true;
                }

                aTable.Add(hasIdentity);
                tableList.Add(aTable);

                return tableList;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Connvert columns arraylist to string
        /// </summary>
        private string ConvertColumns(ArrayList columns)
        {
            try
            {
                string columnNames = "";

                // Joins the names with commas and no trailing comma, for example [a],[b]. Passing
                // null makes columns.Count throw.
                for (int k = 0; k < columns.Count; k++)
                {
                    ArrayList aColumn = new ArrayList();
                    aColumn = (ArrayList)columns[k];
                    if (k == columns.Count - 1)
                    {
                        columnNames += aColumn[0].ToString();
                    }
                    else
                    {
                        columnNames += aColumn[0].ToString() + ",";
                    }
                }

                return columnNames;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get form backup tables
        /// </summary>
        private ArrayList GetFormBackupTables(string formKind)
        {
            try
            {
                ArrayList tableList = new ArrayList();

                //Get default table
                tableList = AddTableToForm(tableList, "fm_form_header", "C");
                tableList = AddTableToForm(tableList, "fm_form_approve", "C");

                //Get related tables
                ArrayList relatedTableList = new ArrayList();
                relatedTableList = GetBackupTablesByForm(formKind);

                if (relatedTableList != null && relatedTableList.Count > 0)
                {
                    for (int i = 0; i < relatedTableList.Count; i++)
                    {
                        tableList = AddTableToForm(tableList, relatedTableList[i].ToString().Trim(), "F");
                    }
                }

                return tableList;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get record count of backup tables
        /// </summary>
        private ArrayList GetTableRecordCount(string formKind, ArrayList tables, DatabaseType dataBaseType, string condition)
        {
            try
            {
                StringBuilder sql = new StringBuilder();

                for (int i = 0; i < tables.Count; i++)
                {
                    sql.Clear();

                    StringBuilder databasePart = new StringBuilder();
                    StringBuilder sqlCondition = new StringBuilder();


                    string table = ((ArrayList)tables[i])[1].ToString();

                    // History tables get a database prefix, with the linked server when one is
                    // configured. Kernel tables stay unqualified and resolve in the kernel
                    // connection's database. Both kinds of query run on kernalConnection.
                    if (dataBaseType == DatabaseType.BACKUP_HISTORY)
                    {
                        // Get linkServer Part
                        string linkServerPart = string.Empty;
                        if (!string.IsNullOrWhiteSpace(m_LinkServer)
                            && !string.Equals(m_LinkServer, "LOCAL", StringComparison.OrdinalIgnoreCase))
                        {
                            linkServerPart = "[" + m_LinkServer + "].";
                        }

                        string schema = null == this.m_TargetTables[table] ? this.m_TargetDefaultSchema : this.m_TargetTables[table].Schema;
                        databasePart.AppendFormat(" {0}[{1}].{2}.", linkServerPart, this.m_TargetDBName, schema);
                    }

                    // Uses the same "C"/"F" filtering rule as the batch script, so the counts
                    // match the rows the script touches.
                    if (((ArrayList)tables[i])[0].ToString() == "C")
                    {
                        sqlCondition.AppendFormat(" where form_kind='{0}' and form_no in {1}", EscapeSqlLiteral(formKind), condition);
                    }
                    else
                    {
                        sqlCondition.AppendFormat(" where form_no in {0}", condition);
                    }

                    sql.AppendFormat(" select count(*) as count from {0}{1}{2}", databasePart.ToString(), ((ArrayList)tables[i])[1].ToString(), sqlCondition.ToString());

                    int count = 0;
                    DataSet ds = kernalConnection.ExecuteQuery(sql.ToString().Trim());

                    // A null result leaves the count at 0.
                    if (ds != null)
                    {
                        count = Convert.ToInt32(ds.Tables[0].Rows[0]["count"]);
                    }

                    // Adds to the running total at index 3 (kernel) or 4 (history), so the totals
                    // cover every batch of the kind.
                    int dbIndex = dataBaseType == DatabaseType.KERNAL ? 3 : 4;
                    ((ArrayList)tables[i])[dbIndex] = (int)(((ArrayList)tables[i])[dbIndex]) + count;
                }
                return tables;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get record count of one tables
        /// </summary>
        private int GetTableRecordCount(string tableName, string condition, DatabaseType dataBaseType)
        {
            try
            {
                int count = 0;

                // An empty or null name returns 0 without querying.
                if (tableName == null || tableName == "")
                {
                    return count;
                }

                StringBuilder sql = new StringBuilder();

                if (dataBaseType == DatabaseType.KERNAL)
                {
                    tableName = GetSourceTableName(tableName);
                }
                else
                {
                    tableName = GetTargetTableName(tableName, true);
                }

                // The condition is appended verbatim. BackupSystemTable passes "" so the whole
                // table is counted.
                sql.AppendFormat(" select count(*) as count from {0} {1}", tableName, condition);

                DataSet ds = kernalConnection.ExecuteQuery(sql.ToString().Trim());

                if (ds != null)
                {
                    count = Convert.ToInt32(ds.Tables[0].Rows[0]["count"]);
                }

                return count;
            }
            catch
            {
                throw;
            }
        }
    }
}
