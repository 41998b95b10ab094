// Stand-in for the GAIA framework's log store, written for this project: one line per entry,
// appended to Log/GAIA/{module}_{yyyyMMdd}.log under the application folder.
using System;
using System.IO;

namespace SydaDor.GAIA
{
    internal static class LogFile
    {
        private static readonly object SyncRoot = new object();

        public static void Write(string level, string module, string source, string groupTag, string message)
        {
            DateTime now = DateTime.Now;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "GAIA");
            string line = string.Format("{0:yyyy/MM/dd HH:mm:ss} [{1}] {2} {3} {4}: {5}{6}",
                now, level, module, source, groupTag, message, Environment.NewLine);
            lock (SyncRoot)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, module + "_" + now.ToString("yyyyMMdd") + ".log"), line);
            }
        }
    }
}
