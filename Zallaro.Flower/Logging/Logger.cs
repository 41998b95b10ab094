/*
 * Single entry point that routes a log entry through the configuration: its category's filter
 * decides whether it is written, then every destination of the category formats it with its
 * formatter and hands the result to its sink. Filter, formatter and sink objects come from
 * factories keyed by their configuration objects. Exceptions do not reach the caller; a failure is
 * reported to the Windows event log instead.
 */
using System;
using System.Collections;
using System.Diagnostics;

using Zallaro.Flower.Logging.Config;
using Zallaro.Flower.Logging.Filters;
using Zallaro.Flower.Logging.Formatters;
using Zallaro.Flower.Logging.LogEntries;
using Zallaro.Flower.Logging.Sinks;

namespace Zallaro.Flower.Logging
{
	/// <summary>
	/// 输出一条Log
	/// </summary>
	public sealed class Logger
	{
		private Logger()
		{
		}

		/// <summary>
		/// 写Log
		/// </summary>
		/// <param name="log">log</param>
		public static void Write(LogEntry log)
		{
		    // A null entry is dropped without any report.
		    if (log == null)
                return;
            
            try
            {
                //获取Filter配置数据
                FilterData filterData = LogConfigManager.GetFilterData(log);                

                //获得合适的Filter对象
                ILogFilter filter = FilterFactory.GetFilter(filterData);

                //判断该log是否需要输出
                if (!filter.Filter(log))
                {
                    return;
                }

                //获取该Log的输出目的地的列表
                ArrayList destinations = LogConfigManager.GetDestinations(log);

                // Destinations run in configuration order and one exception ends the loop, so
                // sinks before the failing destination have already written and later ones are
                // skipped.
                foreach (DestinationData destination in destinations)
                {
                    //根据目的地获取该其Formatter数据
                    FormatterData formatterData = LogConfigManager.GetFormatterData(destination);

                    //获得Formatter实例
                    ILogFormatter formatter = FormatterFactory.GetFormatter(formatterData);

                    //根据目的地获取其Sink数据
                    SinkData sinkData = LogConfigManager.GetSinkData(destination);

                    //获得Sink实例
                    ILogSink sink = SinkFactory.GetSink(sinkData);

                    //先Format后再发送log
                    sink.SendMessage(log, formatter.Format(log));
                }
            }
            catch (Exception exception)
            {
                try
                {
                    string eventLogName = "FlowER Logging";

                    string content = exception.ToString();

                    // Creates the event source on the first failure if it is missing; if that or
                    // the write fails, the inner catch discards the error so logging does not
                    // break the caller.
                    if (!System.Diagnostics.EventLog.SourceExists(eventLogName))
                    {
                        System.Diagnostics.EventLog.CreateEventSource(eventLogName, "FlowER");
                    }

                    System.Diagnostics.EventLog.WriteEntry(eventLogName,
                                                            content,
                                                            EventLogEntryType.Error);
                }
                catch
                { }
            }
		}
	}
}
