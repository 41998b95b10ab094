/*
 * Abstract base for a formatter entry: Name is what a destination's Formatter attribute refers to,
 * and TypeName is the type FormatterFactory instantiates with this object as its only constructor
 * argument.
 */
using System.Xml.Serialization;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// Formatter的配置数据
	/// </summary>
    [XmlInclude(typeof(TextFormatterData))]
	public abstract class FormatterData
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public FormatterData()
		{
		}

		/// <summary>
		/// 获取/设置名称
		/// </summary>
		[XmlAttribute("name")]
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		/// <summary>
		/// 获取/设置TypeName
		/// </summary>
		[XmlAttribute("typeName")]
		public string TypeName
		{
			get
			{
				return m_TypeName;
			}
			set
			{
				m_TypeName = value;
			}
		}

        private string m_Name = string.Empty;
        private string m_TypeName = string.Empty;
	}
}
