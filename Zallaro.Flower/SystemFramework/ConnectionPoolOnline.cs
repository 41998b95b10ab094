/*
 * Builds an in-memory table of connection strings keyed by name and serves lookups from it. The
 * static constructor, and later Refresh, rebuild the table in two steps. First they add the Online
 * entry from the FlowER.Database configuration section. Then, only when
 * ApplicationConfig.ConfigType is Xml, they add every add key/value pair from FlowEROnline.config
 * under ApplicationConfig.XmlPath. GetConnectionString turns an alias into a key, scans the table
 * case-insensitively and passes the matching value through DBSecuritHelper.DecryptString. A shared
 * lock object guards writes to the table, and callers can also take a copy of it or swap in their
 * own table.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.IO;
using System.Configuration;

namespace Zallaro.Flower.SystemFramework
{
    public class ConnectionPoolOnline : IConnectionPool
    {
        public ConnectionPoolOnline()
        {
        }

        /// <summary>
        /// Taken only around replacing or adding to m_HTConnectionPool; lookups enumerate the table
        /// without it.
        /// </summary>
        private static object objLock;
        private static NameValueCollection m_ConnectionPool;
        private static Hashtable m_HTConnectionPool;

        static ConnectionPoolOnline()
        {
            objLock = new object();
            ConnectionPoolOnline.GetAllDBConnStr();
        }

        #region WinForm App.config

        private static bool GetAllDBConnStr()
        {
            bool result = false;
            lock (objLock)
            {
                // A fresh table discards earlier entries, so a refresh also drops keys that were
                // removed from the sources.
                m_HTConnectionPool = new Hashtable();
            }
            result = GetOnlineDBConnStr();
            if (result)
            {
                result = GetAllFlowERDBConnStr();
            }
            return result;
        }

        private static bool GetOnlineDBConnStr()
        {
            m_ConnectionPool = ConfigurationManager.GetSection("FlowER.Database") as NameValueCollection;

            lock (objLock)
            {
                // The existence check keeps Hashtable.Add from throwing on a duplicate key, and
                // lets a table supplied through SetHTConnectionPool keep its own Online value.
                if (!m_HTConnectionPool.Contains("Online"))
                {
                    m_HTConnectionPool.Add("Online", m_ConnectionPool.Get("Online"));
                }
            }

            return true;
        }

        private static bool GetAllFlowERDBConnStr()
        {
            bool result = false;
            // Any other ConfigType value adds nothing beyond Online and still reports success.
            if (string.Equals(ApplicationConfig.ConfigType, "Xml", StringComparison.OrdinalIgnoreCase))
            {
                result = ConnectionPoolOnline.GetAllFlowERDBConnStrFromXml();
            }
            else
            {
                result = true;
            }
            return result;
        }

        private static bool GetAllFlowERDBConnStrFromXml()
        {
            bool result = false;
            string filePath = Path.Combine(ApplicationConfig.XmlPath, "FlowEROnline.config");
            if (!File.Exists(filePath))
            {
                result = false;
                // A missing file raises an exception; when this runs from the static constructor,
                // the exception surfaces as a type initialization failure.
                throw new Exception(string.Format("The config file ({0}) is not exists.", filePath));
            }
            else
            {
                result = true;
            }
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities that the
            // file references.
            doc.XmlResolver = null;
            StreamReader reader = new StreamReader(filePath, System.Text.Encoding.UTF8);
            doc.LoadXml(reader.ReadToEnd());
            reader.Close();
            // Only the first FlowER.Database element is read, and only its direct add children.
            XmlNodeList list = doc.GetElementsByTagName("FlowER.Database");
            if (list.Count > 0 && list[0] != null)
            {
                XmlNodeList nodes = list[0].SelectNodes("add");
                if (nodes.Count > 0)
                {
                    foreach (XmlNode node in nodes)
                    {
                        if (node != null && node.Attributes["key"] != null && node.Attributes["value"] != null)
                        {
                            string key = node.Attributes["key"].InnerText;
                            string value = node.Attributes["value"].InnerText;
                            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                            {
                                // Keys are stored trimmed and uppercased, and the first occurrence
                                // wins: "c01" followed by " C01 " leaves a single C01 entry
                                // holding the first value.
                                key = key.Trim().ToUpper();
                                value = value.Trim();
                                lock (objLock)
                                {
                                    if (!m_HTConnectionPool.Contains(key))
                                    {
                                        m_HTConnectionPool.Add(key, value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion


        #region IConnectionPool 成员
        /// <summary>
        /// 读取指定的DateBase的连接字符串
        /// </summary>
        /// <param name="name">DateBase的名称</param>
        public string GetConnectionString(string name)
        {
            string connString = string.Empty;
            string key = name;
            if (string.IsNullOrEmpty(key))
            {
                key = "FlowER";
            }
            string companyID = ApplicationConfig.CompanyID;
            // Example: a null name with CompanyID "C01" becomes "FlowER", then "C01", which
            // matches the entry stored from the XML file; with no CompanyID the lookup looks for a
            // key named FlowER.
            if (string.Equals(key, "FlowER", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(companyID))
            {
                key = companyID;
            }

            if (!string.IsNullOrEmpty(key))
            {
                foreach (DictionaryEntry dictItem in m_HTConnectionPool)
                {
                    // Stored keys are compared trimmed and ignoring case, so a request for
                    // "online" finds "Online"; if nothing matches, the empty string is returned.
                    if (string.Equals(dictItem.Key.ToString().Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        connString = DBSecuritHelper.DecryptString(dictItem.Value.ToString().Trim());
                        break;
                    }
                }
            }
            return connString;
        }

        public string GetOnlineConnectionString()
        {
            return GetConnectionString("Online");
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
            return ConnectionPoolOnline.GetAllDBConnStr();
        }
        #endregion

        public static Hashtable GetHTConnectionPool()
        {
            // Hashtable.Clone is shallow, so callers may add or remove entries in the copy without
            // touching the live table.
            return (Hashtable)(m_HTConnectionPool.Clone());
        }

        public static bool SetHTConnectionPool(Hashtable htConnectionPool)
        {
            bool result = false;
            lock (objLock)
            {
                // The caller's table is stored as is, not copied, so later changes the caller
                // makes to it change lookups here.
                m_HTConnectionPool = htConnectionPool;
            }
            // Adds the Online entry from configuration if the supplied table lacks it.
            result = GetOnlineDBConnStr();
            return result;
        }
    }
}
