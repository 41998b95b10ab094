namespace Zallaro.Flower.Logging.LogEntries
{
    /// <summary>
    /// LogEntry类型
    /// </summary>
    public class WebInfoLogEntry : LogEntry
    {
        public WebInfoLogEntry()
        {
        }

        public WebInfoLogEntry(string category, string module, string level, string message,
                                  string group)
            : base(category, module, level, message)
        {
            m_Group = (group == null) ? "" : group;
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
        private string m_Group = string.Empty;
    }
}
