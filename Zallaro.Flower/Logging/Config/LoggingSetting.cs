/*
 * Root object of the logging XML: four named collections of filters, sinks, formatters and
 * categories, each created on first read. Categories point at filters and destinations, and
 * destinations point at sinks and formatters, all by name, so LogConfigManager resolves entries
 * across these collections.
 */
using System.Xml.Serialization;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// Log配置类型
	/// </summary>
	[XmlRoot("loggingConfiguration")]
	public class LoggingSetting
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public LoggingSetting()
		{
		}

		/// <summary>
		/// 获得Filters设置数据
		/// </summary>
		[XmlArray("filters")]
		[XmlArrayItem("filter",typeof(FilterData))]
		public FilterDataCollection Filters
		{
			get
			{
				// Lazy creation matters for XmlSerializer: it fills these get-only properties by
				// reading the getter and calling Add on the returned collection.
				if (m_Filters == null)
				{
					m_Filters = new FilterDataCollection();
				}

				return m_Filters;
			}
		}

		/// <summary>
		/// 获得Sinks设置数据
		/// </summary>
		[XmlArray("sinks")]
		[XmlArrayItem("sink",typeof(SinkData))]
		public SinkDataCollection Sinks
		{
			get
			{
				if (m_Sinks == null)
				{
					m_Sinks = new SinkDataCollection();
				}
				return m_Sinks;
			}
		}

		/// <summary>
		/// 获得Formatters设置数据
		/// </summary>
		[XmlArray("formatters")]
		[XmlArrayItem("formatter",typeof(FormatterData))]
		public FormatterDataCollection Formatters
		{
			get
			{
				if (m_Formatters == null)
				{
					m_Formatters = new FormatterDataCollection();
				}

				return m_Formatters; 
			}
		}

        /// <summary>
        /// 获得Categories设置数据
        /// </summary>
        [XmlArray("categories")]
        [XmlArrayItem("category", typeof(CategoryData))]
        public CategoryDataCollection Categories
        {
            get
            {
                if (m_Categories == null)
                {
                    m_Categories = new CategoryDataCollection();
                }

                return m_Categories;
            }
        }

        /// <summary>
        /// These stay null until the matching getter runs, so code should use the properties rather
        /// than the fields.
        /// </summary>
        private FilterDataCollection m_Filters;
        private SinkDataCollection m_Sinks;
        private FormatterDataCollection m_Formatters;
        private CategoryDataCollection m_Categories;
	}
}
