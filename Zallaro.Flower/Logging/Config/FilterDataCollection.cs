/*
 * Keeps FilterData entries in file order and by Name, so a category's Filter attribute can be
 * resolved to its entry.
 */
using System;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// Filter配置数据的集合
	/// </summary>
	[Serializable]
	public class FilterDataCollection : DataCollection
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public FilterDataCollection()
		{
		}

		/// <summary>
		/// 获取指定位置的配置数据
		/// </summary>
		/// <param name="index">配置数据的位置</param>
		/// <returns>~</returns>
		public new FilterData this[int index]
		{
			get
			{
				return (FilterData)base.BaseGet(index);
			}
		}

		/// <summary>
		/// 获取指定名称的配置数据
		/// </summary>
		/// <param name="name">配置数据的名称</param>
		/// <returns>~</returns>
		public new FilterData this[string name]
		{
			get
			{
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                if (name.Length == 0)
                {
                    throw new ArgumentException("Argument can not be empty string.","name");
                }

				// Null for an unknown name; the cast of null succeeds, so the caller gets null
				// without an exception.
				return (FilterData)base.BaseGet(name);
			}
		}

		/// <summary>
		/// 添加Filter设置数据
		/// </summary>
		/// <param name="filterData">设置数据对象</param>
		public void Add(FilterData filterData)
		{
            if (filterData == null)
            {
                throw new ArgumentNullException("filterData");
            }

			// A FilterData whose name attribute was left out keeps its default empty Name, so
			// BaseAdd rejects it with ArgumentException; a repeated name throws
			// InvalidOperationException.
			base.BaseAdd(filterData.Name,filterData);
		}

        /// <summary>
        /// 添加Filter设置数据
        /// </summary>
        /// <param name="parameter">设置数据对象</param>
        public void Add(object parameter)
        {
            // A wrong type fails the cast; null reaches the typed overload and throws
            // ArgumentNullException.
            this.Add((FilterData)parameter);
        }
	}
}
