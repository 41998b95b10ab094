/*
 * Links a category to one output: Sink and Formatter are names that LogConfigManager looks up in
 * the sink and formatter collections of the loaded settings. Both stay null when the attribute is
 * absent from the XML, and a null name then makes those lookups throw ArgumentNullException.
 */
using System.Xml.Serialization;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// 该类为Destination的配置数据类型
	/// </summary>
	public class DestinationData
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public DestinationData()
		{
		}

        /// <summary>
        /// 获取/设置sink名称
        /// </summary>
        [XmlAttribute("sink")]
        public string Sink
        {
            get
            {
                return m_Sink;
            }
            set
            {
                m_Sink = value;
            }
        }

        /// <summary>
        /// 获取/设置formatter
        /// </summary>
        [XmlAttribute("formatter")]
        public string Formatter
        {
            get
            {
                return m_Formatter;
            }
            set
            {
                m_Formatter = value;
            }
        }

        private string m_Sink;
        private string m_Formatter;
	}
}
