using System;

namespace Zallaro.Flower.Logging
{
	/// <summary>
	/// Logging异常
	/// </summary>
	public class LoggingException : Exception
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public LoggingException()
		{
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="message">异常信息</param>
		public LoggingException(string message) : base(message)
		{
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="message">异常信息</param>
        /// <param name="exception">已经出现的内部异常</param>
		public LoggingException(string message,Exception exception) : base(message,exception)
		{
		}
	}
}
