using Zallaro.Flower.Logging.LogEntries;

namespace Zallaro.Flower.Logging.Filters
{
	/// <summary>
	/// Filter接口
	/// </summary>
	public interface ILogFilter
	{
		/// <summary>
		/// Filter过滤方法
		/// </summary>
		/// <param name="log">要过滤的Log</param>
		/// <returns>是否可以继续</returns>
		bool Filter(LogEntry log);
	}
}
