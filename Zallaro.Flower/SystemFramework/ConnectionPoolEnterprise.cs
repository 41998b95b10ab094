/*
 * Supplies database connection strings from the application's connectionStrings configuration
 * section. A static constructor copies every entry into a shared name/value collection, which
 * GetConnectionPool exposes. GetConnectionString does not use that collection: it reads the
 * configuration again on each call and maps any requested name onto one of two fixed entries.
 * Refresh reloads nothing.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Web;

namespace Zallaro.Flower.SystemFramework
{
	public class ConnectionPoolEnterprise : IConnectionPool
	{
		public ConnectionPoolEnterprise()
		{
		}

		/// <summary>
		/// Filled once by the static constructor and not modified anywhere else in this class.
		/// </summary>
		private static NameValueCollection m_connectionPool;

		static ConnectionPoolEnterprise()
		{
			// Copies each entry of the connectionStrings section into a name/value collection,
			// keyed by entry name.
			m_connectionPool = new NameValueCollection();
			foreach (ConnectionStringSettings cs in ConfigurationManager.ConnectionStrings)
			{
				m_connectionPool[cs.Name] = cs.ConnectionString;
			}
		}



		#region IConnectionPool 成员

		/// <summary>
		/// 读取指定的DateBase的连接字符串
		/// </summary>
		/// <param name="name">DateBase的名称</param>
		public string GetConnectionString(string name)
		{
            // Stays empty when the chosen entry is absent: for example, FlowER_History with no
            // GAIA.BPM.HISTORY entry gives an empty string, not the GAIA.BPM value.
            string connString = string.Empty;
            ConnectionStringSettingsCollection connStrColl = ConfigurationManager.ConnectionStrings;
            if (connStrColl != null)
            {
                ConnectionStringSettings connStr;
                // Name matching is case-sensitive: only "FlowER_History" is special, and any other
                // name, "FlowER" and null included, reads GAIA.BPM.
                switch (name)
                {
                    case "FlowER_History":
                        connStr = connStrColl["GAIA.BPM.HISTORY"];
                        if (connStr != null)
                        {
                            connString = connStr.ConnectionString;
                        }
                        break;
                    default:
                        connStr = connStrColl["GAIA.BPM"];
                        if (connStr != null)
                        {
                            connString = connStr.ConnectionString;
                        }
                        break;
                }
            }
            return connString;
		}

		public string GetOnlineConnectionString()
		{
            return GetConnectionString("FlowER");
		}

        public string GetFlowERConnectionString()
        {
            return GetConnectionString("FlowER");
        }


		/// <summary>
		/// 刷新连接池
		/// </summary>
		public bool Refresh()
		{
			// Reports success without rereading configuration or touching the cached collection.
			return true;
		}
		#endregion

		/// <summary>
		/// Returns the shared collection itself, so a caller that edits it changes what every later
		/// caller sees.
		/// </summary>
		public static NameValueCollection GetConnectionPool()
		{
			return m_connectionPool;
		}
	}
}
