using Zallaro.Flower.Logging.LogEntries;

namespace Zallaro.Flower.Logging.Formatters
{
	/// <summary>
	/// Log格式化接口
	/// </summary>
	public interface ILogFormatter
	{
		/// <summary>
		/// 格式化Log
		/// </summary>
		/// <param name="log">Log对象</param>
		/// <returns>格式化后的Log内容</returns>
		object Format(LogEntry log);
	}
}
