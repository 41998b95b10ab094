// Stand-in for the GAIA framework's infrastructure (resources, current principal, debug log),
// written for this project. Signing in is the host's: it sets Thread.CurrentPrincipal.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Threading;

namespace SydaDor.GAIA.Infrastructure
{
    /// <summary>Localised texts, read from string_resources_runtime by key and culture.</summary>
    public static class Res
    {
        /// <summary>The text of a numbered resource; the number itself when there is none.</summary>
        public static string Get(int resourceId, string cultureCode)
        {
            string text = Find(resourceId.ToString(), cultureCode);
            return text ?? resourceId.ToString();
        }

        /// <summary>The text of a runtime resource key; the key itself when there is none.</summary>
        public static string GetRuntime(string category, string key, string cultureCode)
        {
            return Find(key, cultureCode) ?? key;
        }

        internal static string Find(string key, string cultureCode)
        {
            object value = GaiaDb.Scalar(
                "SELECT TOP 1 resource_value FROM string_resources_runtime WHERE resource_key = @key AND culture_code = @culture",
                new SqlParameter("@key", SqlDbType.NVarChar, 200) { Value = key },
                new SqlParameter("@culture", SqlDbType.NVarChar, 20) { Value = (object)cultureCode ?? DBNull.Value });
            return value == null || value == DBNull.Value ? null : value.ToString();
        }
    }

    public static class ResHelper
    {
        /// <summary>
        /// The numbered resource in the current culture, or the default text when the resource
        /// store has none or can't be reached.
        /// </summary>
        public static string Localize(string defaultText, int resourceId)
        {
            CustomPrincipal principal = SecurityHelper.GetCurrentPrincipal();
            string culture = principal != null ? principal.CultureCode : CCM.Current.GlobalizationEntry.DefaultLanguage;
            try
            {
                return Res.Find(resourceId.ToString(), culture) ?? defaultText;
            }
            catch (Exception)
            {
                return defaultText;
            }
        }
    }

    /// <summary>The signed-in user, as the host sets it on the thread.</summary>
    public class CustomPrincipal : GenericPrincipal
    {
        public CustomPrincipal(IIdentity identity, string cultureCode, object context)
            : base(identity, new string[0])
        {
            CultureCode = cultureCode;
            Context = context;
        }

        public string CultureCode { get; private set; }

        public object Context { get; private set; }
    }

    public static class SecurityHelper
    {
        /// <summary>The current thread's principal, or null when no user is signed in.</summary>
        public static CustomPrincipal GetCurrentPrincipal()
        {
            return Thread.CurrentPrincipal as CustomPrincipal;
        }
    }

    public static class Log
    {
        public static void Debug(string source, string groupTag, string message)
        {
            LogFile.Write("Debug", "Debug", source, groupTag, message);
        }
    }
}
