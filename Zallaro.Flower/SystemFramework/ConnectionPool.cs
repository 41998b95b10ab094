/*
 * Picks the connection pool of the running edition on each call and forwards the connection string
 * requests to it.
 */
namespace Zallaro.Flower.SystemFramework
{
    /// <summary>
    /// Connection strings of the running edition: ConnectionPoolOnline in the online edition,
    /// ConnectionPoolEnterprise otherwise.
    /// </summary>
    public static class ConnectionPool
    {
        /// <summary>
        /// Reads the edition setting and builds a new pool on every access, rather than caching
        /// one.
        /// </summary>
        private static IConnectionPool Current
        {
            get
            {
                if (ApplicationConfig.IsOnlineVersionType)
                {
                    return new ConnectionPoolOnline();
                }
                return new ConnectionPoolEnterprise();
            }
        }

        public static string GetConnectionString(string name)
        {
            return Current.GetConnectionString(name);
        }

        public static string GetOnlineConnectionString()
        {
            return Current.GetOnlineConnectionString();
        }
    }
}
