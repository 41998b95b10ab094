/*
 * Passes a log only when its Level equals one of the semicolon-separated names in the filter's
 * Enable setting, ignoring case.
 */
using System;

using Zallaro.Flower.Logging.Config;
using Zallaro.Flower.Logging.Filters;
using Zallaro.Flower.Logging.LogEntries;

namespace Zallaro.Flower.Logging.Filters
{
	/// <summary>
	/// LevelFilter
	/// </summary>
	public class LevelFilter : ILogFilter
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="filterData">LevelFilter的配置数据</param>
		public LevelFilter(LevelFilterData filterData)
		{
            if (filterData == null)
            {
                throw new ArgumentNullException("filterData");
            }

			// Split keeps empty pieces: Enable "Error;Warn;" gives Error, Warn and an empty
			// string, so an entry with an empty Level also passes; an empty Enable passes only
			// empty levels.
			m_EnableList = filterData.Enable.Split(';');
		}

        #region ILogFilter 成员

        /// <summary>
        /// 过滤方法
        /// </summary>
        /// <param name="log">需要过滤的日志</param>
        /// <returns>是否可以输出</returns>
        public bool Filter(LogEntry log)
        {
            if (log == null)
            {
                throw new System.ArgumentNullException("log");
            }

			foreach(string enable in m_EnableList)
			{
				// Ordinal and case-insensitive, so Level "error" matches "Error", but spaces in
				// the setting are not trimmed and " Warn" does not match "Warn".
				if (string.Equals(enable,log.Level,StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
        }

        #endregion

		private string[] m_EnableList;
	}
}
