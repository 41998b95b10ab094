/*
 * Error entry for web requests: besides group, error and context it records the URL, a dump of
 * cookies and session items, and client host and browser data. Both constructors first try to fill
 * these from the current HTTP request, and the full constructor then overwrites them with its
 * arguments. When there is no request or session, or any read fails, the remaining values stay
 * empty and construction still succeeds.
 */
using System;
using System.Web;

namespace Zallaro.Flower.Logging.LogEntries
{
	/// <summary>
	/// LogEntry类型
	/// </summary>
	public class WebErrorLogEntry : LogEntry
	{
		public WebErrorLogEntry() : base()
		{
            InitializeDefaultClientInfo();
		}

        public WebErrorLogEntry(string category, string module, string level, string message,
                                  string group, string error, string context,
                                  string url, string cookies, string clientIP,
                                  string clientOS, string clientIE) 
            : base(category, module, level, message)
		{
            // Arguments win over captured values, and a null argument becomes empty: passing url
            // as null clears the URL read from the request.
            InitializeDefaultClientInfo();

            m_Group = (group == null) ? "" : group;
            m_Error = (error == null) ? "" : error;
            m_Context = (context == null) ? "" : context;
            m_Url = (url == null) ? "" : url;
            m_Cookies = (cookies == null) ? "" : cookies;
            m_ClientIP = (clientIP == null) ? "" : clientIP;
            m_ClientOS = (clientOS == null) ? "" : clientOS;
            m_ClientIE = (clientIE == null) ? "" : clientIE;
        }

        private void InitializeDefaultClientInfo()
        {
            try
            {
                // Outside a request HttpContext.Current is null, so this line throws and the empty
                // catch leaves every request field empty.
                HttpRequest request = HttpContext.Current.Request;                

                m_Url = request.Url.AbsoluteUri;
                m_ClientIP = request.UserHostName;
                m_ClientOS = request.Browser.Platform;
                m_ClientIE = request.Browser.Type;

                foreach (string c in request.Cookies.Keys)
                {
                    // Appends one name=value; pair per cookie, so cookies a=1 and b=2 give
                    // "a=1;b=2;".
                    m_Cookies += c + "=" + request.Cookies[c].Value + ";";
                }
                // Session items follow a line break and a fixed marker, so with one session item
                // user=x the text is "a=1;b=2;", a line break, then "sessions:user=x;".
                m_Cookies += "\r\nsessions:";
                // If the request has no session state, Session is null and this throws after the
                // marker is appended; the catch keeps what was already gathered, so Cookies then
                // ends with the marker.
                foreach (string s in HttpContext.Current.Session.Keys)
                {
                    m_Cookies += string.Format("{0}={1};", s, HttpContext.Current.Session[s]);
                }
            }
            catch
            { }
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

        public string Url
        {
            get
            {
                return (m_Url == null) ? "" : m_Url;
            }
            set
            {
                m_Url = (value == null) ? "" : value;
            }
        }

        public string Cookies
		{
			get
			{
                return (m_Cookies == null) ? "" : m_Cookies;
			}
			set
			{
                m_Cookies = (value == null) ? "" : value;
			}
        }

        public string ClientIP
        {
            get
            {
                return (m_ClientIP == null) ? "" : m_ClientIP;
            }
            set
            {
                m_ClientIP = (value == null) ? "" : value;
            }
        }

        public string ClientOS
        {
            get
            {
                return (m_ClientOS == null) ? "" : m_ClientOS;
            }
            set
            {
                m_ClientOS = (value == null) ? "" : value;
            }
        }

        public string ClientIE
        {
            get
            {
                return (m_ClientIE == null) ? "" : m_ClientIE;
            }
            set
            {
                m_ClientIE = (value == null) ? "" : value;
            }
        }

        private string m_Group = string.Empty;
        private string m_Error = string.Empty;
        private string m_Context = string.Empty;
        private string m_Url = string.Empty;
        private string m_Cookies = string.Empty;
        private string m_ClientIP = string.Empty;
        private string m_ClientOS = string.Empty;
        private string m_ClientIE = string.Empty;
	}
}
