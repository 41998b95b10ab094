/*
 * Runs SQL text and stored procedures against Oracle through Oracle.DataAccess.Client, with the
 * same method set as the SQL Server connection class but without implementing IConnection. Its one
 * field, m_ConnectionString, is resolved by database key at construction, falling back to the
 * Online key for online version types, and can be replaced with SetConnectionString. Each execute
 * method opens its own OracleConnection through GetConnection, runs one command and closes the
 * connection. The reader paths are the exception: they return an open reader that closes the
 * connection when the caller closes it. Stored-procedure DataSet paths allow 600 seconds, the
 * transaction path 120, and other commands 60.
 */
using System;
using System.Data;
namespace Zallaro.Flower.DBUtility.Database
{
    public class OraConnection
    {
		/// <summary>
		/// Seven characters including the trailing space. "SELECT * FROM T" passes ExecuteQuery's
		/// test, but "SELECT\n..." or "SELECT*" does not, and ExecuteQuery then returns null.
		/// </summary>
		private const string QUERY_TAG = "SELECT ";
		private string m_ConnectionString;

		#region Constructors
		public OraConnection()
		{
			// FlowER is the default key; in an online version CreateConnection may switch it to
			// Online.
			CreateConnection("FlowER");
		}

		/// <summary>
		/// DatabaseType
		/// </summary>
		/// <param name="databaseType"></param>
		public OraConnection(DatabaseType databaseType)
		{
			// Enum values it does not handle skip CreateConnection, leaving the string null, and
			// GetConnection then returns null.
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

		/// <summary>
		/// databaseKey
		/// </summary>
		/// <param name="databaseKey"></param>
		public OraConnection(string databaseKey)
		{
			CreateConnection(databaseKey);
		}
		#endregion

        #region GetConnection

        public Oracle.DataAccess.Client.OracleConnection GetConnection()
        {
            // Returns null when no connection string is set; otherwise opens a new connection that
            // the caller owns.
            Oracle.DataAccess.Client.OracleConnection connection=null;
            if (this.m_ConnectionString != null)
            {
                connection = new Oracle.DataAccess.Client.OracleConnection(this.m_ConnectionString);
                connection.Open();
            }
            return connection;
        }

        public string GetConnectionString()
        {
            return m_ConnectionString;
        }

        public bool SetConnectionString(string connectionString)
        {
            // Only null is rejected; an empty string is stored.
            if (connectionString == null || connectionString.Length < 0)
                return false;

            m_ConnectionString = connectionString;
            return true;
        }      
        #endregion

        #region ExecuteStoreProcedure


        #region ExecuteStoreProcedure

        /// <summary>
        /// 
        /// </summary>
        /// <param name="spName">(name)</param>
        /// <param name="paras">(parameter)</param>
        /// <returns>Dataset</returns>
        public DataSet ExecuteStoreProcedure(string spName, Oracle.DataAccess.Client.OracleParameter[] paras)
        {
            // Fills a DataSet from a procedure call with a 600-second timeout. The caller's
            // parameter objects are added directly, after null input values become DBNull, and are
            // cleared after Fill so they can be reused.
            Oracle.DataAccess.Client.OracleConnection conn = GetConnection();
            Oracle.DataAccess.Client.OracleDataAdapter adapter = new Oracle.DataAccess.Client.OracleDataAdapter();

            Oracle.DataAccess.Client.OracleCommand cmd = new Oracle.DataAccess.Client.OracleCommand(spName, conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 600;
            if (paras != null)
            {
                foreach (Oracle.DataAccess.Client.OracleParameter para in paras)
                {
                    if (para.Direction == ParameterDirection.Input || para.Direction == ParameterDirection.InputOutput)
                    {
                        // Only Input and InputOutput parameters are changed.
                        para.Value = para.Value == null ? DBNull.Value : para.Value;
                    }
                    cmd.Parameters.Add(para);
                }
            }

            try
            {
                adapter.SelectCommand = cmd;
                DataSet retDs = new DataSet("FlowerStoreProcedure");
                adapter.Fill(retDs);
                cmd.Parameters.Clear();
                return retDs;
            }
            catch
            {
                throw;
            }
            finally
            {
                // The adapter, command and connection are disposed and closed in finally, whether
                // Fill succeeds or throws.
                adapter.Dispose();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="spName">(name)</param>
        /// <param name="paras">(parameter)</param>
        /// <returns>Dataset</returns>
        public DataSet ExecuteStoreProcedureWithDB(string spName, Oracle.DataAccess.Client.OracleParameter[] paras)
        {
            // Like ExecuteStoreProcedure, except that clones of the parameters are added instead
            // of the caller's objects. Output values are therefore written to the clones and
            // cannot be read from the caller's array.
            Oracle.DataAccess.Client.OracleConnection conn = GetConnection();
            Oracle.DataAccess.Client.OracleDataAdapter adapter = new Oracle.DataAccess.Client.OracleDataAdapter();

            Oracle.DataAccess.Client.OracleCommand cmd = new Oracle.DataAccess.Client.OracleCommand(spName, conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 600;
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
                    if (!cmd.Parameters.Contains(paras[i]))
                    {
                        cmd.Parameters.Add((Oracle.DataAccess.Client.OracleParameter)paras[i].Clone());
                    }
                }
            }

            try
            {
                adapter.SelectCommand = cmd;
                DataSet retDs = new DataSet("FlowerStoreProcedure");
                adapter.Fill(retDs);
                cmd.Parameters.Clear();
                return retDs;
            }
            catch
            {
                throw;
            }
            finally
            {
                adapter.Dispose();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }
        #endregion

        #endregion

        #region ExecuteQuery

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sql">sql</param>
        /// <returns>DataSet</returns>
        public DataSet ExecuteQuery(string sql)
        {
            // Compares seven characters, the tag's length; text shorter than that makes Substring
            // throw ArgumentOutOfRangeException.
            if (sql.Substring(0, QUERY_TAG.Length).ToUpper() == QUERY_TAG)
            {
                Oracle.DataAccess.Client.OracleConnection conn = GetConnection();
                Oracle.DataAccess.Client.OracleDataAdapter adapter = new Oracle.DataAccess.Client.OracleDataAdapter();
                Oracle.DataAccess.Client.OracleCommand cmd = new Oracle.DataAccess.Client.OracleCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 60;
                try
                {
                    adapter.SelectCommand = cmd;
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
                    conn.Close();
                    conn.Dispose();
                }
            }
            return null;
        }
        #endregion

        #region ExecuteSqlQuery
        public object ExecuteSqlQuery(string sql, ReturnValueType returnValueType)
        {
            // DataSet requests go through ExecuteQuery and its SELECT check; otherwise an
            // OracleDataReader is returned open.
            if (returnValueType == ReturnValueType.DataSet)
            {
                return this.ExecuteQuery(sql);
            }
            Oracle.DataAccess.Client.OracleConnection conn = GetConnection();
            Oracle.DataAccess.Client.OracleCommand cmd = new Oracle.DataAccess.Client.OracleCommand(sql, conn);
            cmd.CommandTimeout = 60;
            try
            {
                // CloseConnection makes closing the reader close the connection, so the caller
                // must close the reader.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // The connection is closed here only when ExecuteReader fails.
                conn.Close();
                throw;
            }
        }
        #endregion

        #region ExecuteSqlNonQuery
        public bool ExecuteSqlNonQuery(string sql)
        {
            // Uses a 60-second timeout and closes the connection in finally; failures reach the
            // caller as rethrown exceptions.
            Oracle.DataAccess.Client.OracleConnection conn = GetConnection();
            Oracle.DataAccess.Client.OracleCommand cmd = new Oracle.DataAccess.Client.OracleCommand(sql, conn);
            cmd.CommandTimeout = 60;

            bool isSuccess = true;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                isSuccess = false;

                throw;
            }
            finally
            {
                conn.Close();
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
            Oracle.DataAccess.Client.OracleTransaction trans = null;

            Oracle.DataAccess.Client.OracleConnection conn = GetConnection();

            try
            {
                // Begins a transaction on the opened connection, then runs the whole SQL text as
                // one command with a 120-second timeout. Commit runs only if ExecuteNonQuery
                // returns normally.
                trans = conn.BeginTransaction();
                Oracle.DataAccess.Client.OracleCommand command = new Oracle.DataAccess.Client.OracleCommand("", conn);
                command.CommandTimeout = 120;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                command.ExecuteNonQuery();
                trans.Commit();
            }
            catch
            {
                // Any failure is rolled back and returned as false without rethrowing.
                trans.Rollback();
                return false;
            }
            finally
            {
                // Closes the connection in every outcome, including the false return.
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return true;
        }

        #endregion

        #region StoreProcedure

        public object ExecuteStoreProcedureQuery(string spName, Oracle.DataAccess.Client.OracleParameter[] paras, ReturnValueType returnValueType)
        {
            // DataSet requests delegate to ExecuteStoreProcedure with its 600-second timeout; the
            // reader path below uses 60 seconds.
            if (returnValueType == ReturnValueType.DataSet)
            {
                return this.ExecuteStoreProcedure(spName, paras);
            }

            Oracle.DataAccess.Client.OracleConnection conn = GetConnection();
            Oracle.DataAccess.Client.OracleCommand cmd = new Oracle.DataAccess.Client.OracleCommand(spName, conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 60;
            // As in the DataSet paths, null input values are turned into DBNull.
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
                // Returns the reader open; because of CloseConnection, closing it closes the
                // connection.
                Oracle.DataAccess.Client.OracleDataReader oraDataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                //It must be closed with connection to close
                cmd.Parameters.Clear();
                return oraDataReader;
            }
            catch
            {
                // Closes the connection only when no reader was handed out.
                conn.Close();
                throw;
            }
        }

        public bool ExecuteStoreProcedureNonQuery(string spName, Oracle.DataAccess.Client.OracleParameter[] paras)
        {
            // Parameters are added exactly as given, without the null-to-DBNull step of the other
            // procedure paths. They are then cleared and the connection closed on both success and
            // failure, and failures are rethrown.
            bool isSuccess = true;
            Oracle.DataAccess.Client.OracleConnection conn = GetConnection();
            Oracle.DataAccess.Client.OracleCommand cmd = new Oracle.DataAccess.Client.OracleCommand(spName, conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 60;

            if (paras != null)
            {
                for (int i = 0; i < paras.Length; i++)
                {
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

        #endregion

        #region CreateConnection

        /// <summary>
        /// Create Connection
        /// </summary>
        /// <param name="databaseKey"></param>
        private void CreateConnection(string databaseKey)
        {
            // Looks up the key in ConnectionPool. On null or empty, online version types retry
            // with the Online key, and all others throw with the key, version type and company ID
            // in the message.
            m_ConnectionString = 
                Zallaro.Flower.SystemFramework.ConnectionPool.GetConnectionString(databaseKey);
            if (string.IsNullOrEmpty(m_ConnectionString))
            {
                // For online case where get connection string by means of db key FlowER, reset db key
                if (Zallaro.Flower.SystemFramework.ApplicationConfig.IsOnlineVersionType)
                {
                    // The Online lookup is not checked again, so an empty result here leaves the
                    // string null or empty without an exception.
                    databaseKey = "Online";
                    m_ConnectionString = 
                        Zallaro.Flower.SystemFramework.ConnectionPool.GetConnectionString(databaseKey);
                }
                else
                {
                    string errorMessage = string.Format("Cannot find connection string by name [{0}]." +
                        " Current version type is [{1}]. Current company ID is [{2}].",
                        databaseKey,
                        Zallaro.Flower.SystemFramework.ApplicationConfig.VersionType,
                        Zallaro.Flower.SystemFramework.ApplicationConfig.CompanyID);
                    throw new Exception(errorMessage);
                }
            }
        }
        #endregion
    }
}
