/*
 * Error entry for services with group, error and context text on top of the base fields; null
 * arguments and null assignments become empty strings, so a TextFormatter token for any of these
 * properties always has a value.
 */
namespace Zallaro.Flower.Logging.LogEntries
{
	/// <summary>
	/// LogEntry类型
	/// </summary>
	public class ServiceErrorLogEntry : LogEntry
	{
		public ServiceErrorLogEntry()
		{
		}

        /// <summary>
        /// Category, module, level and message go to the base constructor, which assigns the ID and
        /// time before these three fields are set.
        /// </summary>
        public ServiceErrorLogEntry(string category, string module, string level, string message,
                                  string group, string error, string context)
            : base(category, module, level, message)
		{
            m_Group = (group == null) ? "" : group;
            m_Error = (error == null) ? "" : error;
            m_Context = (context == null) ? "" : context;
		}

		public string Group
		{
			get
			{
                return (m_Group == null) ? "" : m_Group;
			}
			set
			{
                m_Group = (value == null) ? "" : value;
			}
		}

        public string Error
		{
			get
			{
                return (m_Error == null) ? "" : m_Error;
			}
			set
			{
                m_Error = (value == null) ? "" : value;
			}
        }

        public string Context
		{
			get
			{
                return (m_Context == null) ? "" : m_Context;
			}
			set
			{
                m_Context = (value == null) ? "" : value;
			}
        }

        private string m_Group = string.Empty;
        private string m_Error = string.Empty;
        private string m_Context = string.Empty;
	}
}
