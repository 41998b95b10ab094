using System;
using System.Data;
using System.Data.SqlClient;

namespace Zallaro.Flower.DBUtility.Database
{
	/// <summary>
	/// Connection¿ç±Y©Ê1»P¿ç¨t²Î©Ê1Á Ê1µ½Ê3°os¦®
	/// </summary>
	public class Connection
	{

        /// <summary>
        /// The first read builds the inner connection on this Connection's database key, chosen
        /// by the static ConnectionType: "SqlServer" gives SqlServerConnection and any other
        /// value gives GlimpseConnection. Later reads return the same object.
        /// </summary>
        private IConnection InnerConnection
        {
            get
            {
                if (m_InnerConnection == null)
                {
                    if (m_ConnectionType == "SqlServer")
                        m_InnerConnection = new SqlServerConnection(m_DatabaseKey);
                    else
                        m_InnerConnection = new GlimpseConnection(m_DatabaseKey);
                }
                return m_InnerConnection;
            }
        }

        private IConnection m_InnerConnection;
        private string m_DatabaseKey;

		/// <summary>
		/// This is static, so it is shared by every Connection in the process. Changing
		/// ConnectionType switches the provider for all later calls, including those on instances
		/// that already exist.
		/// </summary>
		private static string m_ConnectionType = "SqlServer";
		private string m_ConnectionString;

        public static string ConnectionType
        {
            get { return Connection.m_ConnectionType; }
            set { Connection.m_ConnectionType = value; }
        }

		#region Constructors

		/// <summary>
		/// ¹w3Ù1Áº0¸Ñ¤l «Y«Ì·Ó«Y«Ì692b»{(«Y«Ì·Ó«Y«Ì¥o5eX_and)EEº¡1ÁÏ1ÙºÒ£o¬OºÞ5eX_and3sÐ5Á
		/// ¤S¸Ñº0¡1ÓÏ2¢«Y«Ì®«Á1¤U3s¦®·í«Ì·Ó«Y«Ì«Ì·Ó«Y«Ìºm©Ê1£
		/// </summary>
		public Connection()
		{
			// The parameterless constructor always resolves the "FlowER" key.
			this.CreateConnection("FlowER");
			this.InnerConnection.SetConnectionString(this.m_ConnectionString);
		}

		/// <summary>
		/// ÀË¦s3s¦®¶{Ê3ºcÓÏ2¢¨M©w¡AÑ¼©w0¸Ñ¤ODatabaseTypeÓÏ2¢
		/// </summary>
		/// <param name="databaseType"></param>
		public Connection(DatabaseType databaseType)
		{
			// Only FlowER, Online and History are mapped. Any other value skips CreateConnection,
			// which leaves m_ConnectionString null and throws nothing.
			if(databaseType == DatabaseType.FlowER)
			{
				this.CreateConnection("FlowER");
			}
			else if(databaseType == DatabaseType.Online)
			{
				this.CreateConnection("Online");
			}
			else if(databaseType == DatabaseType.History)
			{
				// History resolves to the "FlowER_History" key, not "History".
				this.CreateConnection("FlowER_History");
			}

            this.InnerConnection.SetConnectionString(this.m_ConnectionString);
		}	

		/// <summary>
		/// Ñ¼©w0¸Ñ¤l Ì·Ó«Y«Ì0¤lÀ¡3s¦®
		/// </summary>
		/// <param name="databaseKey"></param>
		public Connection(string databaseKey)
		{
			this.CreateConnection(databaseKey);
			this.InnerConnection.SetConnectionString(this.m_ConnectionString);
		}
		#endregion
        /// <summary>
        /// ¦¬À3s¦®¡C¥®¦Añhk¹3¥³ªº©4¥3¨àÒ¨ÓÍ5Íï°O¨é¨®¸ê®Æ®w3s¦®¡C
        /// </summary>
        /// <returns></returns>
        public SqlConnection GetConnection()
        {
            // This returns null when no connection string is held. Otherwise it returns an opened
            // connection that the caller owns and must close.
            SqlConnection connection = null;
            if (this.m_ConnectionString != null)
            {
                connection = new SqlConnection(this.m_ConnectionString);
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
            // This forwards to the inner connection only. m_ConnectionString here is not changed,
            // so GetConnectionString still returns the string resolved by the constructor.
            return this.InnerConnection.SetConnectionString(connectionString);
        }

        /// <summary>
		/// ¥ÍE¡1µ{¦¡¡A¶i¨æ¸ê®Æ®wÊúêüó
		/// </summary>
		/// <param name="spName">±x5X¦WºÙ</param>
		/// <param name="paras">±x5X°Ñ¼Æ</param>
		/// <returns>DataSet¸ê®Æ8e踿</returns>
		public DataSet ExecuteStoreProcedure(string spName, SqlParameter[] paras)
		{
            // Both stored-procedure entry points share one path, so the null-to-DBNull handling of
            // input parameters applies to each.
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
            return this.InnerConnection.ExecuteStoreProcedureWithDB(spName, paras);
		}

		/// <summary>
		/// ¥ÍE¡1Query,¶i¨æ¸ê®Æ®wQuery
		/// </summary>
		/// <param name="sql">sql¡6¥ÍE¡1</param>
		/// <returns>DataSet¸ê®Æ8e踿</returns>
		public DataSet ExecuteQuery(string sql)
		{
			return this.InnerConnection.ExecuteQuery(sql);
		}

		/// <summary>
		/// ¥ÍE¡1Query, 9øæE»x761æ£öÔÚß¾Æ®w«Ê撼ó
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="returnValueType"></param>
		/// <returns></returns>
		public object ExecuteSqlQuery(string sql, ReturnValueType returnValueType)
		{
			return this.InnerConnection.ExecuteSqlQuery(sql, returnValueType);
		}

		/// <summary>
		/// Execut non query statement.
		/// </summary>
		/// <param name="sql"></param>
		/// <returns></returns>
        public bool ExecuteSqlNonQuery(string sql)
        {
            return this.InnerConnection.ExecuteSqlNonQuery(sql);
        }

        /// <summary>
        /// Execute non query statement in transaction mode.
        /// </summary>
        /// <param name="sql">sql</param>
        /// <returns>whether succeed or not</returns>
        public bool ExecuteTransactionQuery(string sql)
        {
            return this.InnerConnection.ExecuteTransactionQuery(sql);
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
			return this.InnerConnection.ExecuteStoreProcedureQuery(spName, paras, returnValueType);
		}

        /// <summary>
        /// Execut a non query stored procedure.
        /// </summary>
        /// <param name="spName"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public bool ExecuteStoreProcedureNonQuery(string spName, SqlParameter[] paras)
        {
            return this.InnerConnection.ExecuteStoreProcedureNonQuery(spName, paras);
        }

		/// <summary>
		/// ç¨î¡1³s½u¦r¦ê
		/// </summary>
		/// <param name="databaseKey"></param>
		private void CreateConnection(string databaseKey)
		{
			// A missing key, or one that resolves to an empty string, throws. The error names the
			// key, version type and company ID, so a constructor that reaches here never keeps an
			// empty string.
			m_DatabaseKey = databaseKey;
			m_ConnectionString = Zallaro.Flower.SystemFramework.ConnectionPool.GetConnectionString(databaseKey);
			if (string.IsNullOrEmpty(m_ConnectionString))
			{
				string errorMessage = string.Format("Cannot find connection string by name [{0}]. Current version type is [{1}]. Current company ID is [{2}].", databaseKey, Zallaro.Flower.SystemFramework.ApplicationConfig.VersionType, Zallaro.Flower.SystemFramework.ApplicationConfig.CompanyID);
				throw new Exception(errorMessage);
			}
		}
	}
}
