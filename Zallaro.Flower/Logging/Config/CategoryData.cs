/*
 * Holds one category read from the logging XML file: its name, the name of the filter it uses and
 * the list of destinations that each log of this category is sent to. LogConfigManager looks the
 * category up by the entry's Category, then resolves Filter and each destination by name.
 */
using System.Xml.Serialization;
using System.Collections;

namespace Zallaro.Flower.Logging.Config
{
    public class CategoryData
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public CategoryData()
        {
        }

        /// <summary>
        /// 类别名称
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
        /// Filter
        /// </summary>
        [XmlAttribute("filter")]
        public string Filter
        {
            get
            {
                return m_Filter;
            }
            set
            {
                m_Filter = value;
            }
        }

        /// <summary>
        /// 获得此category的destination数据集
        /// </summary>
        [XmlArray("destinations")]
        [XmlArrayItem("destination", typeof(DestinationData))]
        public ArrayList Destinations
        {
            get
            {
                // Created on first read, so XmlSerializer can add destination elements into this
                // get-only list and callers never get null.
                if (m_Destinations == null)
                {
                    m_Destinations = new ArrayList();
                }

                return m_Destinations;
            }
        }

        private string m_Name;
        private string m_Filter;
        private ArrayList m_Destinations;
    }
}
