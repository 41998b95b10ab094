// Stand-in for the GAIA framework's BPM utilities, written for this project.
using System;
using System.IO;
using SydaDor.GAIA.BPM.Common.Enums;

namespace SydaDor.GAIA.BPM.Common.Utility
{
    /// <summary>The BPM log (see LogFile).</summary>
    public static class BPMLogHelper
    {
        public static void Info(BPMSubModule module, string source, string groupTag, string message)
        {
            LogFile.Write("Info", module.ToString(), source, groupTag, message);
        }

        public static void Error(BPMSubModule module, string source, string groupTag, string message)
        {
            LogFile.Write("Error", module.ToString(), source, groupTag, message);
        }

        public static void Error(BPMSubModule module, string source, string message)
        {
            LogFile.Write("Error", module.ToString(), source, string.Empty, message);
        }

        public static void Exception(BPMSubModule module, string source, string groupTag, Exception exception)
        {
            LogFile.Write("Error", module.ToString(), source, groupTag, exception == null ? string.Empty : exception.ToString());
        }
    }

    public static class FileHelper
    {
        public static string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }
    }

    public static class DirectoryHelper
    {
        /// <summary>Deletes a folder; a missing folder is no error.</summary>
        public static void DeleteDirectory(string path, bool recursive, bool throwOnError)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, recursive);
                }
            }
            catch (IOException)
            {
                if (throwOnError)
                {
                    throw;
                }
            }
            catch (UnauthorizedAccessException)
            {
                if (throwOnError)
                {
                    throw;
                }
            }
        }
    }
}
