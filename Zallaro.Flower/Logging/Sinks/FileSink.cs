/*
 * Appends formatted log text to a file whose path is built per entry from a configured pattern.
 * The pattern can hold {module}, {level} and {date}, and a company ID folder may be inserted;
 * relative paths are rooted at the application base directory, missing directories are created,
 * and writes from all FileSink instances in the process are serialized on one static lock.
 */
using System;
using System.IO;

using Zallaro.Flower.Logging.Config;
using Zallaro.Flower.Logging.LogEntries;
using Zallaro.Flower.Logging.Sinks;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.Logging.Sinks
{
	/// <summary>
	/// 基于文件的Sink
	/// </summary>
	public class FileSink : ILogSink
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="sinkData">Sink配置数据</param>
		public FileSink(FileSinkData sinkData)
		{
            if (sinkData == null)
            {
                throw new ArgumentNullException("sinkData");
            }

            if (sinkData.FileName == null)
            {
                throw new ArgumentNullException("sinkData.FileName");
            }

            if (sinkData.FileName.Length == 0)
            {
                throw new ArgumentException("Argument can not be empty string.","sinkData.FileName");
            }

			m_FileName = sinkData.FileName;
		}

        /// <summary>
        /// Static, so every FileSink in the process shares it even when they write to different
        /// files.
        /// </summary>
        private static Object ms_SyncObject = new Object();

        #region ILogSink Members

        /// <summary>
        /// 发送Message到Log文件
        /// </summary>
        /// <param name="log">log entry</param>
        /// <param name="formattedLog">结构化后的Log内容</param>
        public void SendMessage(LogEntry log, object formattedLog)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            if (formattedLog == null)
            {
                throw new ArgumentNullException("formattedLog");
            }

            string content = null;


            try
            {
                // Only strings are accepted; a formatter that returns another type is reported as
                // ArgumentException.
                content = (string)formattedLog;
            }
            catch(InvalidCastException e)
            {
                throw new ArgumentException("This formattedLog must be string type.","formattedLog",e);
            }

            string fileName = m_FileName;
            string companyId = ApplicationConfig.CompanyID;
            if (string.IsNullOrEmpty(companyId) && !ApplicationConfig.IsOnlineVersionType)
            {
                companyId = string.Empty;
            }
            if (!string.IsNullOrEmpty(companyId))
            {
                // The company ID becomes a folder after the first segment: pattern
                // logs/{module}_{date}.log with ID C01 becomes logs/C01/{module}_{date}.log; a
                // pattern with no forward slash gets no company folder.
                int index = fileName.IndexOf("/");
                if (index >= 0)
                {
                    fileName = fileName.Substring(0, index) + @"/" + companyId + fileName.Substring(index, fileName.Length - index);
                }
            }

            // Replacement is case-sensitive, so {Module} stays as written; with module Order and
            // level Error, logs/{module}/{level}_{date}.log becomes logs/Order/Error_ followed by
            // the date as yyyyMMdd, one file per module, level and day.
            fileName = fileName.Replace(MODULE_TOKEN, log.Module);
            fileName = fileName.Replace(LEVEL_TOKEN, log.Level);
            fileName = fileName.Replace(DATE_TOKEN, DateTime.Now.ToString("yyyyMMdd"));

            WriteLog(fileName, content);
        }

        #endregion

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="logString">已经格式化的日志</param>
        private static void WriteLog(string fileName, string logString)
        {
            //相对路径的话改为以系统目录为根
            if (!Path.IsPathRooted(fileName))
            {
                //获取系统根目录
                string rootDir = AppDomain.CurrentDomain.BaseDirectory;

                fileName = Path.Combine(rootDir, fileName);
            }

            //elimiate ../ in path
            fileName = Path.GetFullPath(fileName);

            string dir = Path.GetDirectoryName(fileName);

            //如果不存在该目录则创建该目录
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Open, write and close all happen inside the lock, so lines written by threads of
            // this process do not interleave; FileShare.ReadWrite lets other processes keep
            // reading or writing the file meanwhile.
            lock (ms_SyncObject)
            {
                // Append creates the file when it does not exist and positions at its end
                // otherwise.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        //向文件末尾添加该LogString
                        writer.WriteLine(logString);
                        //对文件进行刷新
                        writer.Flush();
                    }
                }
            }
        }

        private const string MODULE_TOKEN = "{module}";
        private const string LEVEL_TOKEN = "{level}";
        private const string DATE_TOKEN = "{date}";

        private string m_FileName;
	}
}
