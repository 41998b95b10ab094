using System;
using System.Collections;

using Zallaro.Flower.Logging.Config;

namespace Zallaro.Flower.Logging.Filters
{
	/// <summary>
	/// Filter工厂
	/// </summary>
	public class FilterFactory
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		private FilterFactory()
		{
		}

        /// <summary>
        /// 获取Filter对象
        /// </summary>
        /// <param name="filterData">Filter配置数据</param>
        /// <returns>~</returns>
        public static ILogFilter GetFilter(FilterData filterData)
        {
            if (filterData == null)
            {
                throw new ArgumentNullException("filterData");
            }

            // The cache is locked, so concurrent first calls for the same data add it only once.
            lock (ms_Lock)
            {
                if (ms_Filters == null)
                {
                    ms_Filters = new Hashtable();
                }
           
                // The key is the FilterData instance, compared by reference; since the configuration
                // is loaded once, each configured filter is built once.
                if (!ms_Filters.ContainsKey(filterData))
                {
                    ILogFilter logFilter = CreateFilter(filterData);
                    ms_Filters.Add(filterData,logFilter);
                }

                return (ILogFilter)ms_Filters[filterData];
            }
        }

		/// <summary>
		/// 创建Filter对象
		/// </summary>
		/// <param name="filterData">Filter配置数据</param>
		/// <returns>~</returns>
		private static ILogFilter CreateFilter(FilterData filterData)
		{
		    // GetType returns null for a name it cannot resolve, and CreateInstance then throws;
		    // the type must have a public constructor that takes the data object.
		    Type type = System.Type.GetType(filterData.TypeName);
            object[] parameters = new object[1] { filterData };
        
		    return (ILogFilter)Activator.CreateInstance(type,parameters);
		}

        private static Hashtable ms_Filters = null;

        private static readonly object ms_Lock = new object();
	}
}
