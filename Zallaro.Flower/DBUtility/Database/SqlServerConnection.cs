/*
 * Runs SQL text and stored procedures against a SQL Server database whose connection string is
 * resolved once at construction, from a key or a DatabaseType, and kept in m_ConnectionString.
 * Each method that reaches the database opens its own SqlConnection through GetConnection and runs
 * a single command. It then either closes that connection before returning or, for the DataReader
 * variants, leaves closing to the reader through CommandBehavior.CloseConnection. The DataSet
 * variants of ExecuteSqlQuery and ExecuteStoreProcedureQuery forward to ExecuteQuery and
 * ExecuteStoreProcedure, and the latter forwards to ExecuteStoreProcedureWithDB. All three stored
 * procedure paths apply the same parameter rule before adding the caller's own SqlParameter
 * objects to the command.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.DBUtility.Database
{
    /// <summary>
    /// SQL Server 数据库连接
    /// </summary>
    public class SqlServerConnection : IConnection
    {
        /// <summary>
        /// ExecuteQuery compares the first six characters of the SQL, upper-cased, with this value,
        /// so "select * from T" passes while "  SELECT ..." or "WITH ..." does not.
        /// </summary>
        private const string QUERY_TAG = "SELECT";
        /// <summary>
        /// Shared by every method; each call builds a fresh SqlConnection from it rather than
        /// keeping a connection open between calls.
        /// </summary>
        private string m_ConnectionString;

        /// <summary>
        /// Uses the "FlowER" key, the same one DatabaseType.Kernal selects.
        /// </summary>
        public SqlServerConnection()
        {
            CreateConnection("FlowER");
        }

        /// <summary>
        /// New SqlServerConnection By Database Type
        /// </summary>
        /// <param name="databaseType">
        /// DatabaseType.Kernal
        /// DatabaseType.Online
        /// DatabaseType.History
        /// </param>
        public SqlServerConnection(DatabaseType databaseType)
        {
            // The enum aliases share values, so DatabaseType.BPM or SqlServer equal Kernal and
            // load "FlowER", and BACKUP_HISTORY equals History and loads "FlowER_History"; an
            // integer cast outside the three values matches no branch and leaves
            // m_ConnectionString null.
            if (databaseType == DatabaseType.Kernal)
            {
                CreateConnection("FlowER");
            }
            else if (databaseType == DatabaseType.Online)
            {
                CreateConnection("Online");
            }
            else if (databaseType == DatabaseType.History)
            {
                CreateConnection("FlowER_History");
            }
        }

        /// <summary>
        /// New SqlServerConnection By Database Name
        /// </summary>
        /// <param name="databaseKey">
        /// FlowEr/Online/Flower_History
        /// </param>
        public SqlServerConnection(string databaseKey)
        {
            // The key goes straight to CreateConnection, which throws if it resolves to no
            // non-empty string.
            CreateConnection(databaseKey);
        }

        /// <summary>
        /// 获取链接
        /// </summary>
        /// <returns>SqlConnection</returns>
        public SqlConnection GetConnection()
        {
            // The returned connection is already open and the caller owns it; with a null
            // connection string nothing is opened and null comes back.
            SqlConnection sqlConn = null;
            if (this.m_ConnectionString != null)
            {
                sqlConn = new SqlConnection(this.m_ConnectionString);
                sqlConn.Open();
            }
            return sqlConn;
        }

        /// <summary>
        /// 获取链接字符串
        /// </summary>
        /// <returns>string</returns>
        public string GetConnectionString()
        {
            return this.m_ConnectionString;
        }

        /// <summary>
        /// 设置链接字符串
        /// </summary>
        /// <param name="connectionString">链接字符串</param>
        /// <returns>bool</returns>
        public bool SetConnectionString(string connectionString)
        {
            // Only null is rejected, leaving the current string in place; any other string,
            // including an empty one, replaces it.
            if (connectionString == null || connectionString.Length < 0) return false;
            this.m_ConnectionString = connectionString;
            return true;
        }


        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName">存储过程名称</param>
        /// <param name="paras">存储过程所需参数</param>
        /// <returns>DataSet</returns>
        public DataSet ExecuteStoreProcedure(string spName, SqlParameter[] paras)
        {
            // Only forwards, so both methods share one behaviour.
            return ExecuteStoreProcedureWithDB(spName, paras);
        }

        /// <summary>
        /// Under grant sqlserver admin permission, execute storeprocedure by DB
        /// </summary>
        /// <param name="spName">stored procedure name</param>
        /// <param name="paras">stored procedure parameter</param>
        public DataSet ExecuteStoreProcedureWithDB(string spName, SqlParameter[] paras)
        {
            // The connection is opened before the command exists and is closed and disposed in the
            // finally block whether Fill succeeds or throws.
            SqlConnection mySqlConn = this.GetConnection();
            SqlDataAdapter mySqlDataAdapter = new SqlDataAdapter();
            SqlCommand mySqlCommand = new SqlCommand(spName, mySqlConn);

            mySqlCommand.CommandType = CommandType.StoredProcedure;
            mySqlCommand.CommandTimeout = 60;
            //加入参数
            if (paras != null)
            {
                for (int i = 0; i < paras.Length; i++)
                {
                    // Output and ReturnValue parameters keep their Value untouched; for the rest a
                    // null becomes DBNull.Value, which is written back into the caller's own
                    // objects.
                    if (paras[i].Direction == ParameterDirection.Input || paras[i].Direction == ParameterDirection.InputOutput)
                    {
                        if (paras[i].Value == null)
                            paras[i].Value = DBNull.Value;
                    }
                    // The caller's SqlParameter instances are added directly, so output values set
                    // by the procedure are readable through the caller's array after the call.
                    mySqlCommand.Parameters.Add(paras[i]);
                }
            }
            try
            {
                mySqlDataAdapter.SelectCommand = mySqlCommand;
                // Fill adds one DataTable per result set the procedure returns, named Table,
                // Table1 and so on inside this DataSet.
                DataSet mySqlDataSet = new DataSet("FlowerStoreProcedure");
                mySqlDataAdapter.Fill(mySqlDataSet);
                // A SqlParameter can belong to only one parameter collection at a time, so
                // clearing lets the caller pass the same objects to another command; this runs
                // only when Fill succeeds.
                mySqlCommand.Parameters.Clear();
                return mySqlDataSet;
            }
            catch
            {
                throw;
            }
            finally
            {
                mySqlDataAdapter.Dispose();
                mySqlCommand.Dispose();
                mySqlConn.Close();
                mySqlConn.Dispose();
            }
        }

        /// <summary>
        /// 三层微软方法之一
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <remarks>
        /// 从一个查询语句中返回一个DataSet。
        /// 查询语句只能以SELECT开头。
        /// 调用方不用关闭数据库连接。
        /// </remarks>
        /// <returns></returns>
        public DataSet ExecuteQuery(string sql)
        {
            // A SQL string shorter than six characters makes Substring throw
            // ArgumentOutOfRangeException before any connection is opened.
            if (sql.Substring(0, QUERY_TAG.Length).ToUpper() == QUERY_TAG)
            {
                SqlConnection mySqlConn = this.GetConnection();
                SqlDataAdapter mySqlDataAdapter = new SqlDataAdapter();
                SqlCommand mySqlCommand = new SqlCommand(sql, mySqlConn);

                mySqlCommand.CommandType = CommandType.Text;
                mySqlCommand.CommandTimeout = 60;
                try
                {
                    mySqlDataAdapter.SelectCommand = mySqlCommand;
                    DataSet mySqlDataSet = new DataSet("FlowerQuery");
                    mySqlDataAdapter.Fill(mySqlDataSet);
                    // Fill leaves the rows in memory, so closing the connection in the finally
                    // block does not affect the returned DataSet.
                    return mySqlDataSet;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    mySqlDataAdapter.Dispose();
                    mySqlCommand.Dispose();
                    mySqlConn.Close();
                    mySqlConn.Dispose();
                }
            }
            // Text failing the SELECT test yields null instead of an exception, and the DataSet
            // branch of ExecuteSqlQuery passes that null through.
            return null;
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="returnValueType"></param>
        /// <returns></returns>
        public object ExecuteSqlQuery(string sql, ReturnValueType returnValueType)
        {
            if (returnValueType == ReturnValueType.DataSet)
            {
                return this.ExecuteQuery(sql);
            }
            else
            {
                // The DataReader branch does no SELECT test; any text is executed.
                SqlConnection mySqlConn = this.GetConnection();
                SqlCommand mySqlCommand = new SqlCommand(sql, mySqlConn);
                mySqlCommand.CommandTimeout = 60;
                try
                {
                    // The connection stays open after return; the caller must close the reader,
                    // and CloseConnection then closes the connection too.
                    SqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    mySqlCommand.Parameters.Clear();
                    return mySqlDataReader;
                }
                catch
                {
                    // No reader exists when ExecuteReader fails, so the connection is closed here
                    // before the exception is rethrown.
                    mySqlConn.Close();
                    throw;
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，
        /// </summary>
        /// <param name="sql">添加，修改，删除的SQL语句</param>
        /// <returns>bool</returns>
        public bool ExecuteSqlNonQuery(string sql)
        {
            SqlConnection mySqlConn = this.GetConnection();
            SqlCommand mySqlCommand = new SqlCommand(sql, mySqlConn);
            mySqlCommand.CommandTimeout = 60;
            // The method either returns true or rethrows, so callers get no false from it.
            bool b = true;
            try
            {
                // The affected row count is discarded; true is returned even when no rows change.
                mySqlCommand.ExecuteNonQuery();
            }
            catch
            {
                b = false;
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so the opened connection is always closed.
                mySqlConn.Close();
            }
            return b;
        }


        /// <summary>
        /// 执行不带返回值的事务
        /// </summary>
        /// <param name="sql">事务的多个SQL语句</param>
        /// <returns></returns>
        public bool ExecuteTransactionQuery(string sql)
        {
            SqlTransaction myTrans = null;
            SqlConnection sqlConn = this.GetConnection();

            try
            {
                myTrans = sqlConn.BeginTransaction();

                // The whole sql string is one command, so several statements in it run as one
                // batch inside the transaction and Commit makes them permanent together.
                SqlCommand myCommand = new SqlCommand("", sqlConn, myTrans);
                // Allows 120 seconds, twice the timeout of the other commands, for the
                // multi-statement batch.
                myCommand.CommandTimeout = 120;
                myCommand.CommandType = CommandType.Text;
                myCommand.CommandText = sql;

                myCommand.ExecuteNonQuery();
                myTrans.Commit();
                return true;
            }
            catch
            {
                // Any exception rolls the batch back and is swallowed; the caller only sees false.
                myTrans.Rollback();
                return false;
            }
            finally
            {
                if (sqlConn.State != ConnectionState.Closed)//用于判断数据库连接是否打开
                {
                    sqlConn.Close();
                }
            }
        }


        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName">存储过程名称</param>
        /// <param name="paras">存储过程所需参数</param>
        /// <param name="returnValueType"></param>
        /// <returns>DataSet</returns>
        public object ExecuteStoreProcedureQuery(string spName, SqlParameter[] paras, ReturnValueType returnValueType)
        {
            // The DataSet path goes through ExecuteStoreProcedure, so it uses the same parameter
            // handling and closes its connection before returning.
            if (returnValueType == ReturnValueType.DataSet)
            {
                return this.ExecuteStoreProcedure(spName, paras);
            }
            else
            {
                SqlConnection mySqlConn = this.GetConnection();
                SqlCommand mySqlCommand = new SqlCommand(spName, mySqlConn);
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                mySqlCommand.CommandTimeout = 60;
                //加入参数
                if (paras != null)
                {
                    // As in ExecuteStoreProcedureWithDB, null input values are turned
                    // into DBNull here.
                    for (int i = 0; i < paras.Length; i++)
                    {
                        if (paras[i].Direction == ParameterDirection.Input || paras[i].Direction == ParameterDirection.InputOutput)
                        {
                            if (paras[i].Value == null)
                                paras[i].Value = DBNull.Value;
                        }
                        mySqlCommand.Parameters.Add(paras[i]);
                    }
                }
                try
                {
                    SqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    // Parameters are detached once closing the reader closes the connection, so
                    // output values are populated first.
                    mySqlConn.StateChange += (s, e) => { if (e.CurrentState == ConnectionState.Closed) mySqlCommand.Parameters.Clear(); };
                    // Output parameter values are filled in only after the reader is closed, so
                    // the caller must finish reading before inspecting them.
                    return mySqlDataReader;
                }
                catch
                {
                    // ExecuteReader failed, so no reader will close the connection; it is closed
                    // here before rethrowing.
                    mySqlConn.Close();
                    throw;
                }
            }
        }


        /// <summary>
        /// 执行存储过程，返回true或false
        /// </summary>
        /// <param name="spName">存储过程名称</param>
        /// <param name="paras">存储过程所需参数</param>
        /// <returns>bool</returns>
        public bool ExecuteStoreProcedureNonQuery(string spName, SqlParameter[] paras)
        {
            // Like ExecuteSqlNonQuery, this returns true or rethrows; b never comes back false.
            bool b = true;
            SqlConnection mySqlConn = this.GetConnection();
            SqlCommand mySqlCommand = new SqlCommand(spName, mySqlConn);
            mySqlCommand.CommandType = CommandType.StoredProcedure;
            mySqlCommand.CommandTimeout = 60;
            //加入参数
            if (paras != null)
            {
                for (int i = 0; i < paras.Length; i++)
                {
                    if (paras[i].Direction == ParameterDirection.Input || paras[i].Direction == ParameterDirection.InputOutput)
                    {
                        if (paras[i].Value == null)
                            paras[i].Value = DBNull.Value;
                    }
                    mySqlCommand.Parameters.Add(paras[i]);
                }
            }
            try
            {
                // The affected row count is ignored.
                mySqlCommand.ExecuteNonQuery();
                // Parameters are detached before closing so the caller can reuse them on another
                // command.
                mySqlCommand.Parameters.Clear();
                mySqlConn.Close();

            }
            catch
            {
                b = false;
                // The failure path detaches parameters and closes the connection as the success
                // path does, then rethrows.
                mySqlCommand.Parameters.Clear();
                mySqlConn.Close();
                throw;

            }
            return b;
        }


        /// <summary>
        /// 创建链接
        /// </summary>
        /// <param name="databaseKey"></param>
        private void CreateConnection(string databaseKey)
        {
            // The string is looked up through ConnectionPool by key and stored first, so the check
            // below inspects the stored value.
            m_ConnectionString = ConnectionPool.GetConnectionString(databaseKey);

            if (string.IsNullOrEmpty(m_ConnectionString))
            {
                string strError = string.Format("Cannot find connection string by name [{0}]. Current version type is [{1}]. Current company ID is [{2}].", databaseKey, ApplicationConfig.VersionType, ApplicationConfig.CompanyID);
                // Throwing from the constructor means no instance exists with an unresolved
                // connection string; the message names the key plus the version type and company
                // ID in use.
                throw new Exception(strError);
            }
        }


        /// <summary>
        /// LoadDataSetToDBName
        /// </summary>
        /// <param name="tableName">DBName  Like　##StudentInfo</param>
        /// <param name="ds">DataSet</param>
        private void ParseDataSet(string tableName, DataSet ds)
        {
            // Builds one batch holding an IF NOT EXISTS ... CREATE TABLE block for every table in
            // ds and sends it once through ExecuteSqlNonQuery, which rethrows failures; a null ds
            // or one with zero tables sends nothing.
            StringBuilder strSql = new StringBuilder();
            // The fallback name is "select" followed by year, month, day, 12-hour hour, minutes,
            // seconds and four fractional-second digits.
            if (string.IsNullOrEmpty(tableName))
                tableName = "select" + System.DateTime.Now.ToString("yyyyMMddhhmmssffff");
            if (ds != null && ds.Tables.Count > 0)
            {
                for (int tableIndex = 0; tableIndex < ds.Tables.Count; tableIndex++)
                {
                    // With more than one table, each name gets a suffix. String concatenation
                    // yields tableName + tableIndex + "1", for example "T" plus 0 plus 1 gives "T01",
                    // and table 1 gives "T11".
                    if (ds.Tables.Count != 1)
                    {
                        // Single quotes are doubled for the string literal, so O'Neil is checked
                        // as 'O''Neil'; the creation is skipped when a user table of that name
                        // already exists.
                        strSql.AppendFormat("IF NOT EXISTS(SELECT * FROM sys.sysobjects WHERE name='{0}' AND type='u')", (tableName + tableIndex + 1).Replace("'", "''"));
                        strSql.Append(" BEGIN ");
                        // Closing brackets are doubled inside the bracketed identifier, so a]b is
                        // written as [a]]b].
                        strSql.AppendFormat(" CREATE TABLE  [gbpmTemp].[{0}](", (tableName + tableIndex + 1).Replace("]", "]]"));
                    }
                    else
                    {
                        strSql.AppendFormat("IF NOT EXISTS(SELECT * FROM sys.sysobjects WHERE name='{0}'  AND type='u')", tableName.Replace("'", "''"));
                        strSql.Append(" BEGIN ");
                        strSql.AppendFormat(" CREATE TABLE  [gbpmTemp].[{0}](", tableName.Replace("]", "]]"));
                    }
                    // Counts columns so that only the first one becomes the PRIMARY KEY.
                    int columnIndex = 0;
                    foreach (DataColumn dataColomn in ds.Tables[tableIndex].Columns)
                    {
                        string scriptStr = string.Empty;
                        switch (dataColomn.DataType.Name)
                        {
                            case "Int32":
                                // DataTable.Select returns the rows where this column is null; one
                                // such row makes the column nullable, e.g. three rows with a
                                // single DBNull give " int null".
                                if (ds.Tables[tableIndex].Select(dataColomn.ColumnName + " is null").Length > 0)
                                    scriptStr = " int null";
                                else
                                    scriptStr = " int not null";
                                break;
                            case "Byte[]":
                                if (ds.Tables[tableIndex].Select(dataColomn.ColumnName + " is null").Length > 0)
                                    scriptStr = " int null";
                                else
                                    scriptStr = " int not null";
                                break;
                            case "String":
                                if (ds.Tables[tableIndex].Select(dataColomn.ColumnName + " is null").Length > 0)
                                    scriptStr = " nvarchar null";
                                else
                                    scriptStr = " nvarchar not null";
                                break;
                            case "Guid":
                                if (ds.Tables[tableIndex].Select(dataColomn.ColumnName + " is null").Length > 0)
                                    scriptStr = " uniqueidentifier null";
                                else
                                    scriptStr = " uniqueidentifier not null";
                                break;
                            case "DateTime":
                                if (ds.Tables[tableIndex].Select(dataColomn.ColumnName + " is null").Length > 0)
                                    scriptStr = " DateTime null";
                                else
                                    scriptStr = " DateTime not null";
                                break;
                            // Any other column type, such as Decimal or Boolean, is declared
                            // nvarchar not null without checking its rows for nulls.
                            default:
                                scriptStr = " nvarchar not null";
                                break;
                        }
                        if (columnIndex == 0)
                        {
                            // Column names are lower-cased and bracket-escaped before being
                            // written into the column list.
                            strSql.AppendFormat("[{0}] {1}  PRIMARY KEY ,", dataColomn.ColumnName.ToLower().Replace("]", "]]"), scriptStr);
                        }
                        else
                        {
                            strSql.AppendFormat("[{0}] {1},", dataColomn.ColumnName.ToLower().Replace("]", "]]"), scriptStr);
                        }
                        columnIndex++;
                    }
                    strSql.Append(")");
                    // END closes this table's BEGIN, and the next table's IF follows directly, so
                    // all tables end up in one batch.
                    strSql.Append("END ");
                }
                string _tempSql = strSql.ToString();
                // The batch runs on a new connection opened from the stored connection string.
                ExecuteSqlNonQuery(_tempSql);
            }
        }
    }
}
