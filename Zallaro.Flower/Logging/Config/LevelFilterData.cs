using System.Xml.Serialization;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// LevelFilter的数据类型
	/// </summary>
	public class LevelFilterData : FilterData
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public LevelFilterData()
		{
		}

		/// <summary>
		/// 获取/设置Enable
		/// </summary>
		[XmlAttribute("enable")]
		public string Enable
		{
			get
			{
				return m_Enable;
			}
			set
			{
				m_Enable = value;
			}
		}

        private string m_Enable = string.Empty;
	}
}
