/*
 * Configuration for TextFormatter: a template kept as an XML CDATA section and a list of token
 * names, each the name of a log entry property to substitute into the template.
 */
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// TextFormatter的数据类型
	/// </summary>
	public class TextFormatterData : FormatterData
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public TextFormatterData()
		{
		}

		/// <summary>
		/// 获取/设置模板
		/// </summary>
		[XmlElement("template")]
		public XmlCDataSection Template
		{
			get
			{
				// With no template element an empty CDATA section is built from a local document,
				// so Template.Value is an empty string rather than null.
				if (m_TemplateData == null)
				{
					XmlDocument document = new XmlDocument();
					m_TemplateData = document.CreateCDataSection(string.Empty);
				}

				return m_TemplateData;
			}
			set
			{
				m_TemplateData = value;
			}
		}

		/// <summary>
		/// 获取/设置格外要替换的属性数组
		/// </summary>
		[XmlArray("tokens")]
		[XmlArrayItem("token",typeof(string))]
		public ArrayList Tokens
		{
			get
			{
				if (m_Tokens == null)
				{
					m_Tokens = new ArrayList();
				}

				return m_Tokens;
			}
		}

        private ArrayList m_Tokens;
        private XmlCDataSection m_TemplateData;
	}
}
