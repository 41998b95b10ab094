/*
 * Stores CategoryData entries keyed by their Name on top of DataCollection, giving typed lookups
 * by position and by name.
 */
using System;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// Category配置数据的集合
	/// </summary>
	[Serializable]
	public class CategoryDataCollection : DataCollection
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public CategoryDataCollection()
		{
		}

		/// <summary>
		/// 获取指定位置的配置数据
		/// </summary>
		/// <param name="index">配置数据的位置</param>
		/// <returns>~</returns>
		public new CategoryData this[int index]
		{
			get
			{
				return (CategoryData)base.BaseGet(index);
			}
		}

		/// <summary>
		/// 获取指定名称的配置数据
		/// </summary>
		/// <param name="name">配置数据的名称</param>
		/// <returns>~</returns>
		public new CategoryData this[string name]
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
				// An unknown name gives null rather than throwing, so a category with no entry in
				// the file comes back as null; name matching is case-sensitive.
				return base.BaseGet(name) as CategoryData;
			}
		}

		/// <summary>
		/// 添加category设置数据
		/// </summary>
		/// <param name="categoryData">设置数据对象</param>
		public void Add(CategoryData categoryData)
		{
            if (categoryData == null)
            {
                throw new ArgumentNullException("categoryData");
            }

			// The name is the key, so a category with a null, empty or already added name makes
			// BaseAdd throw.
			base.BaseAdd(categoryData.Name, categoryData);
		}

        /// <summary>
        /// 添加category设置数据
        /// </summary>
        /// <param name="parameter">设置数据对象</param>
        public void Add(object parameter)
        {
            // Anything that is not a CategoryData fails this cast with InvalidCastException; null
            // passes the cast and is rejected by the typed overload.
            this.Add((CategoryData)parameter);
        }
	}
}
