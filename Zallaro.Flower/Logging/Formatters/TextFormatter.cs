/*
 * Turns a log entry into text by filling a configured template: each configured token is replaced
 * with the value of the entry property of the same name, found through reflection, and CDATA
 * markers are rewritten afterwards.
 */
using System;
using System.Reflection;
using System.Collections;

using Zallaro.Flower.Logging.Config;
using Zallaro.Flower.Logging.LogEntries;

namespace Zallaro.Flower.Logging.Formatters
{
	/// <summary>
	/// TextFormatter
	/// </summary>
	public class TextFormatter : ILogFormatter
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="formatterData">TextFormatter的配置数据</param>
        public TextFormatter(TextFormatterData formatterData)
		{
            if (formatterData == null)
            {
                throw new ArgumentNullException("formatterData");
            }

			m_Tokens = formatterData.Tokens;
            m_Template = formatterData.Template.Value;
		}

		#region ILogFormatter Members

		/// <summary>
		/// Format方法
		/// </summary>
		/// <param name="log">LogEntry</param>
		/// <returns>~</returns>
		public object Format(LogEntry log)
		{
			string formattedLog = m_Template;

			//渐次对LogEntry的属性做替换
			for(int i=0;i<m_Tokens.Count;i++)
			{
				string token = (string)m_Tokens[i];
				// Tokens are property names on the entry's runtime type, so subclass properties
				// work: with template "[{Level}] {Message}" and tokens Level and Message, a Warn
				// entry with message Started gives "[Warn] Started"; placeholder matching is
				// case-sensitive.
				formattedLog = formattedLog.Replace("{" + token + "}",
                                                    GetPropertyValue(token,log).ToString());
			}

            // Order matters: CDATA markers already in the text are first turned into placeholders,
            // and only then are the template's own placeholders turned into real markers, so a
            // message containing ]]> cannot close a CDATA block opened by the template.
            formattedLog = formattedLog.Replace("<![CDATA[", "{CLIENT_CDATA_BEGIN_TAG}");
            formattedLog = formattedLog.Replace("]]>", "{CLIENT_CDATA_END_TAG}");
            formattedLog = formattedLog.Replace("{CDATA_BEGIN_TAG}", "<![CDATA[");
            formattedLog = formattedLog.Replace("{CDATA_END_TAG}", "]]>");

			return formattedLog;
		}

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        /// <param name="obj">属性所属的对象</param>
        /// <returns>属性值</returns>
        private static object GetPropertyValue(string propertyName, object obj)
        {
            Type type = obj.GetType();
            try
            {
                return type.InvokeMember(propertyName, BindingFlags.GetProperty, null, obj, null);
            }
            catch(MissingFieldException e)
            {
				string message = "Invalid token {0} in TextFormatter.";
				message = string.Format(message,propertyName);
                throw new LoggingException(message, e);
            }
        }

		#endregion

		private string m_Template;
		private ArrayList m_Tokens;
	}
}
