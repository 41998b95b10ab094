using Zallaro.Flower.Logging.LogEntries;

namespace Zallaro.Flower.Logging.Sinks
{
	/// <summary>
	/// Sink接口
	/// </summary>
	public interface ILogSink
	{
        /// <summary>
        /// 发送Message到Log文件
        /// </summary>
        /// <param name="log">log entry</param>
        /// <param name="formattedLog">结构化后的Log内容</param>
        void SendMessage(LogEntry log, object formattedLog);
	}
}
