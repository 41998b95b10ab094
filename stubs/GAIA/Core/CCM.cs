// Stand-in for the GAIA framework's configuration entries (CCM), written for this project.
namespace SydaDor.GAIA.CCM
{
    public static class Current
    {
        public static MiscEntry MiscEntry
        {
            get { return new MiscEntry(); }
        }

        public static GlobalizationEntry GlobalizationEntry
        {
            get { return new GlobalizationEntry(); }
        }
    }

    public class MiscEntry
    {
        /// <summary>This site's code (appSettings "SiteCode").</summary>
        public string SiteCode
        {
            get { return Settings.Get("SiteCode", "LOCAL"); }
        }
    }

    public class GlobalizationEntry
    {
        /// <summary>The default culture (appSettings "DefaultLanguage").</summary>
        public string DefaultLanguage
        {
            get { return Settings.Get("DefaultLanguage", "en-US"); }
        }
    }
}
