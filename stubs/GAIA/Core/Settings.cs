// Stand-in for the GAIA framework's configuration store, written for this project: the
// framework's settings are read from the host's appSettings.
using System.Configuration;

namespace SydaDor.GAIA
{
    internal static class Settings
    {
        public static string Get(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
