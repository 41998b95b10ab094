using System;
using System.Configuration;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zallaro.Flower.Tests
{
    /// <summary>Changes an appSettings entry of the test's own configuration file.</summary>
    internal static class TestSettings
    {
        public static void Set(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
                ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection keeps its cached configuration: drop it so the file is read again.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            FieldInfo cached = system.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance);
            if (cached != null)
            {
                cached.SetValue(system, null);
            }
        }
    }
}
