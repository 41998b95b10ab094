// Stand-in for the GAIA framework's SystemLogHelper, written for this project.
using System;
using System.Web;

namespace SydaDor.GAIA.Infrastructure
{
    public static class SystemLogHelper
    {
        /// <summary>
        /// The context of a log entry: time, machine, signed-in user (else the process's user)
        /// and, within a web request, its URL; one tagged line each.
        /// </summary>
        public static string GetHeaderString()
        {
            CustomPrincipal principal = SecurityHelper.GetCurrentPrincipal();
            string user = principal != null ? principal.Identity.Name : Environment.UserName;
            string header = "<Time>" + SystemTime.Now().ToString("yyyy/MM/dd HH:mm:ss.fff")
                + "\n<Machine>" + Environment.MachineName
                + "\n<User>" + user;
            if (HttpContext.Current != null)
            {
                header += "\n<Url>" + HttpContext.Current.Request.Url;
            }
            return header;
        }
    }
}
