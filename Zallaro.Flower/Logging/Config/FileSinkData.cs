using System.Xml.Serialization;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// 基于文件的Sink的数据类型
	/// </summary>
	public class FileSinkData : SinkData
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public FileSinkData()
		{
		}

		/// <summary>
		/// 获取/设置文件名称
		/// </summary>
		[XmlAttribute("fileName")]
		public string FileName
		{
			get
			{
				return m_FileName;
			}
			set
			{
				m_FileName = value;
			}
		}

        private string m_FileName = string.Empty;
	}
}
