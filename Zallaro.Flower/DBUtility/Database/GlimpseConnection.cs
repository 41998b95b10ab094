/*
 * Runs SQL text and stored procedures against SQL Server through the ADO.NET provider factory for
 * System.Data.SqlClient, behind the IConnection interface. Its only state is m_ConnectionString,
 * which is looked up by database key from ConnectionPool at construction and can be replaced
 * through SetConnectionString. Each execute method opens its own connection through GetConnection
 * and builds a command from DbFactory with a fixed timeout. Most of them close the connection
 * before returning; the reader-returning paths instead hand an open reader to the caller, and the
 * connection closes when that reader is closed. Stored-procedure paths turn null input values into
 * DBNull and add the caller's own SqlParameter objects to the command.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.DBUtility.Database
{
    public class GlimpseConnection : IConnection
	{
		/// <summary>
		/// ExecuteQuery compares the uppercased start of the statement with this prefix, so it
		/// accepts only statements that begin with SELECT.
		/// </summary>
		private const string QUERY_TAG = "SELECT";
		/// <summary>
		/// Set by CreateConnection in each constructor and afterwards only by SetConnectionString.
		/// It stays null when the DatabaseType constructor gets a value it does not handle.
		/// </summary>
		private string m_ConnectionString;

		#region Constructors
		/// <summary>
		/// é¤Ê1»PÓÏ2¢¨S¨ó¨àd¼Æ¡Y_and692bÔÚß¾Æ®wÓÏ2¢
		/// </summary>
		public GlimpseConnection()
		{
			// The default key is FlowER. CreateConnection throws if the pool has no string for it,
			// so construction fails instead of producing an object with no connection string.
			CreateConnection("FlowER");
		}

		/// <summary>
		/// Ê1ºÓDatabaseKeyÓÏ2¢4ÍÌ·Ó«Y«Ïö0¸Ñ¤l
		/// </summary>
		/// <param name="databaseKey"></param>
		public GlimpseConnection(string databaseKey)
		{
			CreateConnection(databaseKey);
		}

		/// <summary>
		/// hk¥³ªº1»Ê1ººm¡H«Ê3s¦®v2500,64¤}¦¬¤ú1Å7«X±±¡”Ê3°o9üDatabaseTypeÓÏ2¢
		/// </summary>
		/// <param name="databaseType"></param>
		public GlimpseConnection(DatabaseType databaseType)
		{
			// Maps each handled enum value to its pool key, with History using the key
			// FlowER_History. Any other value skips CreateConnection and leaves the connection
			// string null.
			if (databaseType == DatabaseType.FlowER)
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
		#endregion

        #region Properties

        /// <summary>
        /// Resolves the SqlClient factory from DbProviderFactories on every read; nothing is
        /// cached, so each command and adapter comes from a fresh lookup.
        /// </summary>
        private DbProviderFactory DbFactory
        {
            get
            {
                return DbProviderFactories.GetFactory("System.Data.SqlClient");                
            }
        }
        #endregion

		/// <summary>
		/// ¦¬À3s¦®¡C¥®¦Añhk¹3¥³ªº©4¥3¨àÒ¨ÓÍ5Íï°O¨é¨®¸ê®Æ®w3s¦®¡C
		/// </summary>
		/// <returns></returns>
		public DbConnection GetConnection()
		{
            // Creates a new connection on each call, and the caller owns it and must close it. If
            // no connection string is set, the connection is returned unopened and with no string.
            var factory = DbProviderFactories.GetFactory("System.Data.SqlClient");
            var connection = factory.CreateConnection();
			if (m_ConnectionString != null)
			{
                connection.ConnectionString = m_ConnectionString;
				connection.Open();
			}
			return connection;
		}

		/// <summary>
        /// ¨ú±o³s½u¦r¦ê¡A¥i¥N69©(«È«È«³Ð«í©w®É¾Ô«X755¥Î¡A¨Ò¤p¸ê®Æ®w«X±±±±·í±±ºÈ«È¥B¼t0±ºÓÏ2¢µw´`»·íºÈ«È°õ¦æSQL®É¡C
        /// </summary>
        /// <returns></returns>
        public string GetConnectionString()
        {
            return m_ConnectionString;
        }

        /// <summary>
        /// ³]¸m³s½u¦r¦êÀË¦s3s¦®
        /// </summary>
        /// <returns></returns>
        public bool SetConnectionString(string connectionString)
        {
            // Only null is rejected; an empty string is accepted and stored. Returns true whenever
            // the value is stored.
            if (connectionString == null || connectionString.Length < 0)
                return false;

            m_ConnectionString = connectionString;
            return true;
        }

        /// <summary>
		/// ¥ÍE¡1µ{¦¡¡A¶i¨æ¸ê®Æ®wÊúêüó
		/// </summary>
		/// <param name="spName">±x5X¦WºÙ</param>
		/// <param name="paras">±x5X°Ñ¼Æ</param>
		/// <returns>DataSet¸ê®Æ8e踿</returns>
        public DataSet ExecuteStoreProcedure(string spName, SqlParameter[] paras)
        {
            // Delegates unchanged to ExecuteStoreProcedureWithDB, so both names behave the same
            // way.
            return this.ExecuteStoreProcedureWithDB(spName, paras);
        }

        /// <summary>
        /// ÀË¦s¥ÍE¡1µ{¦¡·|ªÑã_©lOñ´mÚ³P¡è¡è¡è¡è
        /// SqlRd.SpWpiSearch CompanyID ®É¡A¥¼«X889ÔÜ¼g¡A¥ÎExecuteStoreProcedureµo67ÔÑ«XKñÓ¡óÊ1Ì¯¡}
        /// CompanyID¡i^¡1®É¡jParameterName = ¡÷@»vª¥¡ù¡}Direction=Input8e7®É¡|¦ê1Ì´«b=496_4=«À®«È«Y0DBNull¡C
        /// ¥x«i¸õ2F«X755¥Î»To©(äÆÓÏ2¢Æjl¡A4ÍÌ·Ó«Y«Ì±Ã¦ÛßC
        /// </summary>
        /// <param name="spName">±x5X¦WºÙ</param>
        /// <param name="paras">±x5X°Ñ¼Æ</param>
        /// <returns>DataSet¸ê®Æ8e踿</returns>
		public DataSet ExecuteStoreProcedureWithDB(string spName, SqlParameter[] paras)
		{
            // Fills a DataSet from the procedure on a fresh connection with a 60-second timeout.
            // The adapter, command and connection are disposed in finally whether or not Fill
            // throws.
            DbConnection con = this.GetConnection();
            DbDataAdapter adapter = this.DbFactory.CreateDataAdapter();
            DbCommand cmd = this.DbFactory.CreateCommand();
            cmd.Connection = con;
            cmd.CommandText = spName;
            cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandTimeout = 60;
            if (paras != null)
            {
                for (int i = 0; i < paras.Length; i++)
                {
                    // Only Input and InputOutput parameters get the null-to-DBNull substitution;
                    // output and return-value parameters are added untouched. The caller's
                    // parameter objects themselves are changed and added, not copies.
                    if (paras[i].Direction == ParameterDirection.Input || paras[i].Direction == ParameterDirection.InputOutput)
                    {
                        if (paras[i].Value == null)
                        {
                            paras[i].Value = DBNull.Value;
                        }
                    }
                    cmd.Parameters.Add(paras[i]);
                }
            }			
			try 
			{	
                adapter.SelectCommand = cmd;
                // Each result set returned by the procedure becomes one table in this DataSet.
                DataSet retDs = new DataSet("FlowerStoreProcedure");
                adapter.Fill(retDs);
                // Detaches the caller's parameters after Fill, because a SqlParameter can belong
                // to only one command's collection at a time. After this the same objects can be
                // added to another command, and their output values stay readable on them.
                cmd.Parameters.Clear();
				return retDs;
			}
			catch 
			{
				// Rethrows with the original stack trace; the finally block still disposes
				// everything.
				throw;
			}
			finally 
			{			
				adapter.Dispose();
				cmd.Dispose();
                con.Close();
                con.Dispose();
			}
		}

		/// <summary>
		/// ¥ÍE¡1Query,¶i¨æ¸ê®Æ®wQuery
		/// </summary>
		/// <param name="sql">sql¡6¥ÍE¡1</param>
		/// <returns>DataSet¸ê®Æ8e踿</returns>
		public DataSet ExecuteQuery(string sql)
		{
            // The statement runs only when its first six characters, uppercased, equal SELECT. For
            // example, "select * from t" passes, while " select ..." with a leading space or any
            // UPDATE returns null without touching the database. A string shorter than six
            // characters makes Substring throw ArgumentOutOfRangeException.
            if (sql.Substring(0, QUERY_TAG.Length).ToUpper() == QUERY_TAG)
            {
                DbConnection con = this.GetConnection();
                DbDataAdapter adapter = this.DbFactory.CreateDataAdapter();
                DbCommand cmd = this.DbFactory.CreateCommand();
                cmd.Connection = con;
                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 60;
                try
                {
                    adapter.SelectCommand = cmd;
                    // The result is a DataSet named FlowerQuery with one table per result set.
                    DataSet ds = new DataSet("FlowerQuery");
                    adapter.Fill(ds);
                    return ds;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    adapter.Dispose();
                    cmd.Dispose();
                    con.Close();
                    con.Dispose();
                }
            }
            return null;
		}

		/// <summary>
		/// ¥ÍE¡1Query, 9øæE»x761æ£öÔÚß¾Æ®w«Ê撼ó
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="returnValueType"></param>
		/// <returns></returns>
		public object ExecuteSqlQuery(string sql, ReturnValueType returnValueType)
		{
            object ret = null;
			// DataSet requests go through ExecuteQuery, so they get its SELECT check and may come
			// back null. Any other ReturnValueType yields an open DbDataReader.
			if (returnValueType == ReturnValueType.DataSet)
            {
                ret = this.ExecuteQuery(sql);
            }
			else 
            {
                DbConnection con = this.GetConnection();
                DbCommand cmd = this.DbFactory.CreateCommand();
			    cmd.Connection = con;
			    cmd.CommandText = sql;
			    // No CommandType is set, so the command runs with the default Text type.
			    cmd.CommandTimeout = 60;

			    try
			    {
                    // CloseConnection ties the connection's lifetime to the reader: the caller
                    // must close or dispose the returned reader, and that closes the connection.
                    DbDataReader datar = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    cmd.Parameters.Clear();
				    return datar;
			    }
                catch
                {
                    // No reader reached the caller, so the connection is closed here before the
                    // exception is rethrown.
                    con.Close();
                    throw;
                }
            }
			return ret;
		}

		/// <summary>
		/// Execut non query statement.
		/// </summary>
		/// <param name="sql"></param>
		/// <returns></returns>
		public bool ExecuteSqlNonQuery(string sql)
        {
            // Runs the statement with a 60-second timeout, and finally closes the connection in
            // both outcomes. A failure reaches the caller as the rethrown exception, not as a
            // false result.
            DbConnection con = this.GetConnection();
            DbCommand cmd = this.DbFactory.CreateCommand();
            cmd.Connection = con;
            cmd.CommandText = sql;
            cmd.CommandTimeout = 60;

            bool isSuccess = true;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                isSuccess = false;
                //, 6eø1»w692b¨û 755RethrowException
                throw;
			}
            finally
            {
                con.Close();
            }

			return isSuccess;
		}

        /// <summary>
        /// Execute non query statement in transaction mode.
        /// </summary>
        /// <param name="sql">sql</param>
        /// <returns>whether succeed or not</returns>
        public bool ExecuteTransactionQuery(string sql)
        {
            DbTransaction trans = null;
            // Opens the connection, then runs the whole SQL text as one command inside a
            // transaction with a 120-second timeout. Commit runs only if ExecuteNonQuery returns
            // normally.
            DbConnection conn = this.GetConnection();
            try
            {
                trans = conn.BeginTransaction();
                DbCommand command = this.DbFactory.CreateCommand();
                command.Transaction = trans;
                command.Connection = conn;
                command.CommandTimeout = 120;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                command.ExecuteNonQuery();
                trans.Commit();
            }
            catch
            {
                // Any failure is rolled back and reported as false instead of an exception, so
                // callers get no error detail.
                trans.Rollback();
                return false;
            }
            finally
            {
                // Closes the connection in every outcome, including the return of false from
                // catch.
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return true;
        }

		/// <summary>
		/// ¥ÍE¡1StoreProcedure¡A©(íE»x761æ£öÔÚß¾Æ®w«Ê撼ó
		/// </summary>
		/// <param name="spName">±x5X¦WºÙ</param>
		/// <param name="paras">±x5X°Ñ¼Æ</param>
		/// <param name="returnValueType"></param>
		/// <returns></returns>
		public object ExecuteStoreProcedureQuery(string spName, SqlParameter[] paras, ReturnValueType returnValueType)
		{
            object ret = null;

            // DataSet requests delegate to ExecuteStoreProcedure; every other type gets an open
            // reader from the branch below.
            if (returnValueType == ReturnValueType.DataSet)
            {
                // In both modes null input values are turned into DBNull.
                ret = this.ExecuteStoreProcedure(spName, paras);
            }
            else
            {
                // The reader path uses the same parameter handling as the DataSet path and a
                // 60-second timeout.
                DbConnection conn = this.GetConnection();
                DbCommand cmd = this.DbFactory.CreateCommand();
                cmd.Connection = conn;
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 60;
                if (paras != null)
                {
                    for (int i = 0; i < paras.Length; i++)
                    {
                        if (paras[i].Direction == ParameterDirection.Input || paras[i].Direction == ParameterDirection.InputOutput)
                        {
                            if (paras[i].Value == null)
                                paras[i].Value = DBNull.Value;
                        }
                        cmd.Parameters.Add(paras[i]);
                    }
                }
                try
                {
                    DbDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    // Parameters are detached once closing the reader closes the connection, so
                    // output values are populated first and the caller can then reuse them.
                    // Output values may be read only after the reader is closed.
                    conn.StateChange += (s, e) => { if (e.CurrentState == ConnectionState.Closed) cmd.Parameters.Clear(); };
                    // The reader owns the connection through CloseConnection. When the caller
                    // closes the reader, the connection's change to Closed fires the handler
                    // above, which detaches the parameters.
                    return reader;
                }
                catch
                {
                    // Closes the connection here because no reader reached the caller.
                    conn.Close();
                    throw;
                }
            }
			return ret;
		}

		/// <summary>
		/// Execut a non query stored procedure.
		/// </summary>
		/// <param name="spName"></param>
		/// <param name="paras"></param>
		/// <returns></returns>
		public bool ExecuteStoreProcedureNonQuery(string spName, SqlParameter[] paras)
		{
            // Runs with a 60-second timeout, then clears the parameters and closes the connection
            // on both success and failure. This frees the caller's SqlParameter objects for reuse
            // while they keep any output values. Failures are rethrown.
            bool isSuccess = true;
            DbConnection conn = this.GetConnection();
            DbCommand cmd = this.DbFactory.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandText = spName;
            cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandTimeout = 60;
            if (paras != null)
            {
                for (int i = 0; i < paras.Length; i++)
                {
                    if (paras[i].Direction == ParameterDirection.Input || paras[i].Direction == ParameterDirection.InputOutput)
                    {
                        if (paras[i].Value == null)
                        {
                            paras[i].Value = DBNull.Value;
                        }
                    }
                    cmd.Parameters.Add(paras[i]);
                }
            }
            try
            {
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                conn.Close();
            }
            catch
            {
                isSuccess = false;
                cmd.Parameters.Clear();
                conn.Close();
                throw;
            }

			return isSuccess;
		}

		/// <summary>
		/// ç¨î¡1³s½u¦r¦ê
		/// </summary>
		/// <param name="databaseKey"></param>
		private void CreateConnection(string databaseKey)
		{
			// Throws when the pool returns null or empty for the key. The message includes the key
			// and ApplicationConfig's version type and company ID, to show which configuration was
			// searched.
			m_ConnectionString = Zallaro.Flower.SystemFramework.ConnectionPool.GetConnectionString(databaseKey);
			if (string.IsNullOrEmpty(m_ConnectionString))
			{
				string errorMessage = string.Format("Cannot find connection string by name [{0}]. Current version type is [{1}]. Current company ID is [{2}].", databaseKey, Zallaro.Flower.SystemFramework.ApplicationConfig.VersionType, Zallaro.Flower.SystemFramework.ApplicationConfig.CompanyID);
				throw new Exception(errorMessage);
			}
		}
	}
}
