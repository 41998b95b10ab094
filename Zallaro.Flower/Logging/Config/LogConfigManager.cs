/*
 * Loads the logging XML file once and answers lookups for a log entry: its category's filter, its
 * destinations, and each destination's sink and formatter. Every public method goes through
 * LogConfig, which deserializes the file on first use and then keeps the result in a static field
 * for the life of the process, so later edits to the file are not picked up.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;

using Zallaro.Flower.Logging.LogEntries;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// Log配置管理器
	/// </summary>
	public class LogConfigManager
	{
        /// <summary>
        /// Resolved against the application base directory, not the working directory.
        /// </summary>
        private const string LOG_CONFIG_NAME = "Log.config";


		private LogConfigManager()
		{
		}

		/// <summary>
		/// Log设置
		/// </summary>
		private static LoggingSetting LogConfig
		{
			get
			{
				// The first call that finds the field null reads and parses the file; if
				// LoadConfig throws, nothing is stored and the next call tries again.
				if (ms_LoggingSetting == null)
				{
					ms_LoggingSetting = LoadConfig();
				}

				return ms_LoggingSetting;
			}
		}
	
		/// <summary>
		/// 读取配置文件
		/// </summary>
		/// <returns>~</returns>
		private static LoggingSetting LoadConfig()
		{
			// BaseDirectory may or may not end with a separator (Mono hosts leave it off).
			string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LOG_CONFIG_NAME);
            // A missing file becomes a LoggingException, which Logger.Write catches like any other
            // failure.
            if (!File.Exists(configPath))
            {
                string message = "Can not find log config file: " + configPath;
                throw new LoggingException(message);
            }

			using(StreamReader reader = new StreamReader(configPath))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(LoggingSetting));
				object config = xmlSerializer.Deserialize(reader);

				reader.Close();

				return (LoggingSetting)config;
			}
		}

		/// <summary>
		/// 获取Filter配置数据
		/// </summary>
		/// <param name="log">LogEntry</param>
        /// <returns>Filter配置数据</returns>
		public static FilterData GetFilterData(LogEntry log)
		{
            if (log == null)
            {
                throw new System.ArgumentNullException("log");               
            }

			// Categories are matched by exact name; for a category with no entry the indexer
			// returns null and reading Filter throws NullReferenceException, and an entry with an
			// empty Category makes the indexer throw ArgumentException, both caught by
			// Logger.Write.
			string filterName = LogConfig.Categories[log.Category].Filter;
			return LogConfig.Filters[filterName];
		}

		/// <summary>
		/// 获得Destinations数据
		/// </summary>
		/// <param name="log">LogEntry</param>
		/// <returns>Destinations数据</returns>
        public static ArrayList GetDestinations(LogEntry log)
        {
            if (log == null)
            {
                throw new System.ArgumentNullException("log");               
            }

            return LogConfig.Categories[log.Category].Destinations;
        }

        /// <summary>
        /// 获得Sink数据
        /// </summary>
        /// <param name="destination">destination数据</param>
        /// <returns>Sink数据</returns>
        public static SinkData GetSinkData(DestinationData destination)
        {
            if (destination == null)
            {
                throw new System.ArgumentNullException("destination");               
            }

            return LogConfig.Sinks[destination.Sink];
        }

        /// <summary>
        /// 获得Formatter数据
        /// </summary>
        /// <param name="destination">destination数据</param>
        /// <returns>Formatter数据</returns>
        public static FormatterData GetFormatterData(DestinationData destination)
        {
            if (destination == null)
            {
                throw new System.ArgumentNullException("destination");               
            }

            return LogConfig.Formatters[destination.Formatter];
        }

		private static LoggingSetting ms_LoggingSetting;
	}
}
