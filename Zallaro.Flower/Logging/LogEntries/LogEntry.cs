/*
 * Base log record: each instance gets a new ID and the local time when constructed, plus category,
 * module, level and message strings that are never null. Config lookups use Category, LevelFilter
 * uses Level, FileSink uses Module and Level in file names, and TextFormatter reads any of these
 * properties by name.
 */
using System;

using SydaDor.GAIA;

namespace Zallaro.Flower.Logging.LogEntries
{
	/// <summary>
	/// Log条目的基类，包括日志的基本属性
	/// </summary>
	public class LogEntry
	{
		/// <summary>
		/// Leaves the four text fields at their empty defaults; parameterless subclass constructors
		/// reach this one, so they also get an ID and time.
		/// </summary>
		public LogEntry()
        {
            m_ID = IdHelper.New();
            m_Time = System.DateTime.Now;
        }

        public LogEntry(string category, string module, string level, string message)
        {
            m_ID = IdHelper.New();
            m_Time = System.DateTime.Now;
            
            m_Category = (category == null) ? "" : category;
            m_Module = (module == null) ? "" : module;
            m_Level = (level == null) ? "" : level;
            m_Message = (message == null) ? "" : message;
        }

        public string ID
        {
            get
            {
                return m_ID;
            }
        }

        public string TimeStamp
        {
            get
            {
                // Formatted on each read from the stored time; in a custom format "/" is the
                // current culture's date separator, so it is not always a slash.
                return m_Time.ToString("yyyy/MM/dd HH:mm:ss");
            }
        }


        public string Category
        {
            get
            {
                return (m_Category == null) ? "" : m_Category;
            }
            set
            {
                m_Category = (value == null) ? "" : value;
            }
        }

        public string Module
        {
            get
            {
                return (m_Module == null) ? "" : m_Module;
            }
            set
            {
                m_Module = (value == null) ? "" : value;
            }
        }

        public string Level
        {
            get
            {
                return (m_Level == null) ? "" : m_Level;
            }
            set
            {
                m_Level = (value == null) ? "" : value;
            }
        }

        public string Message
        {
            get
            {
                return (m_Message == null) ? "" : m_Message;
            }
            set
            {
                m_Message = (value == null) ? "" : value;
            }
        }

        private string m_ID;
        private DateTime m_Time;
        private string m_Category = string.Empty;
        private string m_Module = string.Empty;
        private string m_Level = string.Empty;
        private string m_Message = string.Empty;
	}
}
