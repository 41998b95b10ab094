using System;
using System.Collections;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// 保存配置数据的集合基类
	/// </summary>
	[Serializable]
	public abstract class DataCollection : ICollection
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public DataCollection()
		{
			m_DataList = new ArrayList();
			m_DataHash = new Hashtable();
		}

		/// <summary>
		/// 子类中添加一个设置数据对象的方法
		/// </summary>
		/// <param name="name">名称</param>
		/// <param name="value">值</param>
		protected void BaseAdd(string name,object value)
		{
            // Names are case-sensitive keys, since the Hashtable uses default string comparison.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                throw new ArgumentException("Argument can not be empty string.","name");
            }

			// A stored value is never null in practice, so a non-null hit means the name is
			// already taken; the second entry is rejected, not overwritten.
			if (m_DataHash[name] != null)
			{
				string message = "The collection already contains an entry for '{0}'.";
				message = string.Format(message,name);

				throw new InvalidOperationException(message);
			}

			// The list and the table are updated together, so Count and enumeration match the
			// named entries.
			m_DataList.Add(value);
			m_DataHash.Add(name,value);
		}

		/// <summary>
		/// 子类中保存获取一个设置数据的方法
		/// </summary>
		/// <param name="index">设置数据的位置</param>
		/// <returns>设置数据对象</returns>
		protected object BaseGet(int index)
		{
			return m_DataList[index];
		}

		/// <summary>
		/// 子类中保存获取一个设置数据的方法
		/// </summary>
		/// <param name="name">设置数据的名称</param>
        /// <returns>设置数据对象</returns>
		protected object BaseGet(string name)
		{
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0)
            {
                throw new ArgumentException("Argument can not be empty string.","name");
            }

			// Returns null when the name is absent; Hashtable does not throw.
			return m_DataHash[name];
		}



		#region ICollection Members

		/// <summary>
		/// 是否已同步
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				// No locking is done here; SyncRoot is for callers that lock on their own.
				return false;
			}
		}

		/// <summary>
		/// 获取组成员的个数
		/// </summary>
		public int Count
		{
			get
			{
				return m_DataList.Count;
			}
		}

		/// <summary>
		/// Copy this collection to array
		/// </summary>
		/// <param name="array">The target array</param>
		/// <param name="index">The start offset of this collection</param>
		public void CopyTo(Array array,int index)
		{
			m_DataList.CopyTo(array,index);
		}

		/// <summary>
		/// 获取同步对象
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

        /// <summary>
        /// 获取数组的枚举器
        /// </summary>
        /// <returns>~</returns>
        public IEnumerator GetEnumerator()
        {
            return m_DataList.GetEnumerator();
        }
		#endregion
		
		private ArrayList m_DataList;
		private Hashtable m_DataHash;
	}
}
