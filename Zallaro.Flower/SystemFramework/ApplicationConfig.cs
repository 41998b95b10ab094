using System;
using System.Configuration;

namespace Zallaro.Flower.SystemFramework
{
    /// <summary>
    /// The application's settings, read from appSettings: VersionType ("Online" for the hosted
    /// multi-company edition, anything else for the enterprise one), CompanyID, ConfigType
    /// ("Xml" to read FlowEROnline.config), XmlPath (its folder, relative to the application
    /// folder) and DatabaseType ("SQLServer" or "Oracle").
    /// </summary>
    public static class ApplicationConfig
    {
        private static string Get(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }

        public static string VersionType
        {
            get { return Get("VersionType"); }
        }

        public static bool IsOnlineVersionType
        {
            get { return string.Equals(VersionType, "Online", StringComparison.OrdinalIgnoreCase); }
        }

        public static string CompanyID
        {
            get { return Get("CompanyID"); }
        }

        public static string ConfigType
        {
            get { return Get("ConfigType"); }
        }

        public static string XmlPath
        {
            get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Get("XmlPath")); }
        }

        public static string DatabaseType
        {
            get
            {
                string value = Get("DatabaseType");
                return value.Length == 0 ? "SQLServer" : value;
            }
        }
    }
}
