/*
 * Web debug entry with group and content text; unlike WebErrorLogEntry it captures nothing from
 * the HTTP request, and null values become empty strings.
 */
namespace Zallaro.Flower.Logging.LogEntries
{
	/// <summary>
	/// LogEntry类型
	/// </summary>
	public class WebDebugLogEntry : LogEntry
	{
		public WebDebugLogEntry()
		{
		}

        /// <summary>
        /// The first four arguments go to the base constructor, which also sets ID and time.
        /// </summary>
        public WebDebugLogEntry(string category, string module, string level, string message,
                                  string group, string content)
            : base(category, module, level, message)
		{
            m_Group = (group == null) ? "" : group;
            m_Content = (content == null) ? "" : content;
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

        public string Content
		{
			get
			{
                return (m_Content == null) ? "" : m_Content;
			}
			set
			{
                m_Content = (value == null) ? "" : value;
			}
        }

        private string m_Group = string.Empty;
        private string m_Content = string.Empty;
	}
}
