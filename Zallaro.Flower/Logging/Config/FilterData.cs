/*
 * Abstract base for a filter entry; Name is the key a category's Filter attribute refers to, and
 * TypeName is the type FilterFactory creates through reflection, passing this object to its
 * constructor.
 */
using System.Xml.Serialization;

namespace Zallaro.Flower.Logging.Config
{
    /// <summary>
    /// Lets filter items in the XML use xsi:type to become LevelFilterData.
    /// </summary>
    [XmlInclude(typeof(LevelFilterData))]
	public abstract class FilterData
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public FilterData()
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
