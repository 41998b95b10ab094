/*
 * Writes log entries through Logger and FileSink and reads the resulting files back. The first
 * test relies on the logging configuration shipped with the tests, which accepts Info and drops
 * Debug. The second sets CompanyID through TestSettings and checks where a plain file name is
 * written.
 */
using System;
using System.IO;
using Xunit;
using Zallaro.Flower.Logging;
using Zallaro.Flower.Logging.Config;
using Zallaro.Flower.Logging.LogEntries;
using Zallaro.Flower.Logging.Sinks;

namespace Zallaro.Flower.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void WritesAcceptedLevelsThroughTheShippedConfig()
        {
            // A fresh GUID gives a module name, and so a file name, that no earlier run has
            // written to.
            string module = "L1" + Guid.NewGuid().ToString("N");
            string date = DateTime.Now.ToString("yyyyMMdd");
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

            LogEntry info = new ServiceInfoLogEntry("Service", module, "Info", "form 7 sent", "G");
            Logger.Write(info);
            Logger.Write(new ServiceInfoLogEntry("Service", module, "Debug", "not written", "G"));

            string written = File.ReadAllText(Path.Combine(dir, module + "_Info_" + date + ".log"));
            // Expected line: the timestamp, the level in brackets, category/module, the entry id,
            // then the message, one line per entry.
            Assert.Equal(info.TimeStamp + " [Info] Service/" + module + " " + info.ID + ": form 7 sent" + Environment.NewLine, written);
            Assert.False(File.Exists(Path.Combine(dir, module + "_Debug_" + date + ".log")));
        }

        [Fact]
        public void CompanyFolderIsLeftOutOfAFileNameWithoutOne()
        {
            string name = "L1" + Guid.NewGuid().ToString("N") + ".log";
            TestSettings.Set("CompanyID", "C01");
            try
            {
                new FileSink(new FileSinkData { FileName = name }).SendMessage(new ServiceInfoLogEntry("Service", "L1", "Info", "form 7 sent", "G"), "form 7 sent");
            }
            finally
            {
                // Cleared in finally, so later tests run without a company even when the send
                // throws.
                TestSettings.Set("CompanyID", "");
            }
            Assert.Equal("form 7 sent" + Environment.NewLine, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)));
        }
    }
}
