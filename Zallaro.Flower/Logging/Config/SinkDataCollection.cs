/*
 * Holds SinkData entries by position and by Name so that GetSinkData can resolve a destination's
 * Sink attribute.
 */
using System;

namespace Zallaro.Flower.Logging.Config
{
	/// <summary>
	/// Sink配置数据的集合
	/// </summary>
	[Serializable]
	public class SinkDataCollection : DataCollection
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public SinkDataCollection()
		{
		}

		/// <summary>
		/// 获取指定位置的配置数据
		/// </summary>
		/// <param name="index">配置数据的位置</param>
		/// <returns>~</returns>
		public new SinkData this[int index]
		{
			get
			{
				return (SinkData)base.BaseGet(index);
			}
		}

		/// <summary>
		/// 获取指定名称的配置数据
		/// </summary>
		/// <param name="name">配置数据的名称</param>
		/// <returns>~</returns>
		public new SinkData this[string name]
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
			    
                // Null for a name no sink was added under; SinkFactory.GetSink then throws
                // ArgumentNullException, which Logger.Write catches.
                return (SinkData)base.BaseGet(name);
			}
		}

		/// <summary>
		/// 添加Sink设置数据
		/// </summary>
		/// <param name="sinkData">设置数据对象</param>
		public void Add(SinkData sinkData)
		{
            if (sinkData == null)
            {
                throw new ArgumentNullException("sinkData");
            }

			// Name is the key; null, empty or already used names make BaseAdd throw, so each sink
			// name is unique within the collection.
			base.BaseAdd(sinkData.Name,sinkData);
		}

        /// <summary>
        /// 添加Sink设置数据
        /// </summary>
        /// <param name="parameter">设置数据对象</param>
        public void Add(object parameter)
        {
            // Casts before delegating; an object of another type throws InvalidCastException.
            this.Add((SinkData)parameter);
        }
	}
}
