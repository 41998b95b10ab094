/*
 * Maps formatter names to FormatterData in the order read, which is how LogConfigManager turns a
 * destination's Formatter attribute into its entry.
 */
using System;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// Formatter配置数据的集合
	/// </summary>
	[Serializable]
	public class FormatterDataCollection : DataCollection
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public FormatterDataCollection()
		{
		}

		/// <summary>
		/// 获取指定位置的配置数据
		/// </summary>
		/// <param name="index">配置数据的位置</param>
		/// <returns>~</returns>
		public new FormatterData this[int index]
		{
			get
			{
				// Positions follow insertion order; an index outside 0 to Count-1 throws
				// ArgumentOutOfRangeException from the underlying list.
				return (FormatterData)base.BaseGet(index);
			}
		}

		/// <summary>
		/// 获取指定名称的配置数据
		/// </summary>
		/// <param name="name">配置数据的名称</param>
		/// <returns>~</returns>
		public new FormatterData this[string name]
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

				// An unknown name yields null, which FormatterFactory.GetFormatter then rejects
				// with ArgumentNullException.
				return (FormatterData)base.BaseGet(name);
			}
		}

		/// <summary>
		/// 添加Formatter设置数据
		/// </summary>
		/// <param name="formatterData">设置数据对象</param>
		public void Add(FormatterData formatterData)
		{
            if (formatterData == null)
            {
                throw new ArgumentNullException("formatterData");
            }

			// Registers under Name; an empty or duplicate name throws, so two formatters cannot
			// share a name.
			base.BaseAdd(formatterData.Name,formatterData);
		}

        /// <summary>
        /// 添加Formatter设置数据
        /// </summary>
        /// <param name="parameter">设置数据对象</param>
        public void Add(object parameter)
        {
            this.Add((FormatterData)parameter);
        }
	}
}
