/*
 * Describes, for XML serialization, which tables a form or flow export copies: a Root element
 * holding repeated Table elements, each with a TableName and a Condition. The Condition is a
 * format template that FlowFacade fills with the form kind, muid and version.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Zallaro.Flower.Facade
{
    #region 导出对象定义
    [Serializable]
    public class FlowTable
    {
        private string m_TableName;
        private string m_Condition;

        public FlowTable()
        {

        }

        public FlowTable(string tableName,
            string condition)
        {
            m_TableName = tableName;
            m_Condition = condition;
        }

        [XmlElement("TableName")]
        public string TableName
        {
            set { m_TableName = value; }
            get { return m_TableName; }
        }

        [XmlElement("Condition")]
        public string Condition
        {
            set { m_Condition = value; }
            get { return m_Condition; }
        }
    }

    [Serializable]
    [XmlRoot("Root")]
    public class CopyFlowConfig
    {
        /// <summary>
        /// Starts as an empty list, so a newly constructed config never has a null TableList.
        /// </summary>
        private List<FlowTable> m_TableList = new List<FlowTable>();

        [XmlElement("Table")]
        public List<FlowTable> TableList
        {
            set { m_TableList = value; }
            get { return m_TableList; }
        }
    }


    #endregion
}
