/*
 * Holds one process-wide iBATIS.NET ISqlMapper, built lazily with the FlowER connection string, or
 * Online when FlowER is empty. Its provider is SQL Server or Oracle, chosen from
 * ApplicationConfig.DatabaseType. Instance and Get return the mapper and reapply the FlowER string
 * on each call. GetSqlId picks Oracle-specific statement ids, and GetInstanceSql renders a
 * statement's SQL.
 */
using System.Collections.Specialized;
using IBatisNet.Common.Utilities;
using IBatisNet.DataMapper;
using IBatisNet.DataMapper.Configuration;
using IBatisNet.DataMapper.MappedStatements;
using Zallaro.Flower.SystemFramework;
namespace Zallaro.Flower.DBUtility.Database
{
	/// <summary>
	/// Summary description for Mapper.
	/// </summary>
	public class Mapper
	{
		/// <summary>
		/// Volatile so that the unlocked null check in Instance sees a mapper published by another
		/// thread.
		/// </summary>
		private volatile static ISqlMapper _mapper = null;

		/// <summary>
		/// Registered as the ConfigureAndWatch callback; clearing the field makes the next Instance
		/// call rebuild the mapper.
		/// </summary>
		protected static void Configure( object obj)
		{
			_mapper = null;
		}

		protected static void InitMapper()
		{
			ConfigureHandler handler = new ConfigureHandler( Configure );
			DomSqlMapBuilder builder = new DomSqlMapBuilder();
			NameValueCollection arguments = new NameValueCollection();
			string connecionstring = string.Empty;
			try
			{
                // Lookup errors are swallowed, so a missing configuration passes an empty
                // connection string to the builder instead of throwing here.
                connecionstring = ConnectionPool.GetConnectionString("FlowER");

                // If no connection string config found, then try to get Online connection
                if (string.IsNullOrEmpty(connecionstring))
                {
                    connecionstring = ConnectionPool.GetConnectionString("Online");
                }

			}
			catch{}

			arguments.Add("connectionString",connecionstring);

            //get provider from config file
            string provider = "sqlServer2005";
            // Any DatabaseType other than exactly "Oracle" keeps the SQL Server provider.
            if (ApplicationConfig.DatabaseType == "Oracle")
            {
                provider = "oracle10.1";
            }

            arguments.Add("provider", provider);

			builder.Properties = arguments;
			_mapper = builder.ConfigureAndWatch( handler );
		}

		public static ISqlMapper Instance()
		{
			// Double-checked locking: the second test inside the lock stops two threads that both
			// saw null from building the mapper twice.
			if( _mapper == null )
			{
				lock (typeof(SqlMapper))
				{
					if( _mapper == null )
					{
						InitMapper();
					}
				}
			}
			string connectionString=string.Empty;
			try
			{
				// Overwrites the shared data source's connection string on every call, so the
				// current pool value for FlowER is applied each time.
				connectionString=ConnectionPool.GetConnectionString("FlowER");
			}
			catch
			{
			}
			if (!string.IsNullOrEmpty(connectionString))
			{
				_mapper.DataSource.ConnectionString=connectionString;
			}
			return _mapper;
		}

        public static string CurrentDataBaseType
        {
            get { return ApplicationConfig.DatabaseType; }
        }

        public static string GetSqlId(string sqlStateId)
        {
            string sqlId = sqlStateId;

            // For example, "GetOrder" becomes "GetOrder_Oracle" when DatabaseType is "Oracle";
            // otherwise the id is returned unchanged.
            string oracleSpecifiedSqlId = sqlStateId + "_Oracle";

            if (ApplicationConfig.DatabaseType == "Oracle")
            {
                sqlId = oracleSpecifiedSqlId;
            }

            return sqlId;
        }

        public static string GetInstanceSql(string sqlId, object paramObject)
        {
            // Builds the statement's request scope against the parameter object to get the
            // prepared SQL text without executing it.
            IMappedStatement statement = Mapper.Get().GetMappedStatement(sqlId);
            IBatisNet.DataMapper.Scope.RequestScope scope =
                statement.Statement.Sql.GetRequestScope(statement, paramObject, Mapper.Get().LocalSession);

            return scope.PreparedStatement.PreparedSql;
        }

		public static ISqlMapper Get()
		{
			return Mapper.Instance();
		}
	}
}
