using System;
using System.Collections;

using Zallaro.Flower.Logging.Config;
using Zallaro.Flower.Logging.Sinks;

namespace Zallaro.Flower.Logging.Sinks
{
	/// <summary>
	/// Sink的工厂
	/// </summary>
	public class SinkFactory
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		private SinkFactory()
		{
		}

        /// <summary>
        /// 获得ISink的实例
        /// </summary>
        /// <param name="sinkData">ISink的数据</param>
        /// <returns>ISink的实例</returns>
        public static ILogSink GetSink(SinkData sinkData)
        {
            if (sinkData == null)
            {
                throw new ArgumentNullException("sinkData");
            }

            // The cache is locked, so concurrent first calls for the same data build the sink once.
            lock (ms_Lock)
            {
                if (ms_Sinks == null)
                {
                    ms_Sinks = new Hashtable();
                }

                // Keys are SinkData instances compared by reference, so each configured sink is built
                // once for the loaded configuration.
                if (!ms_Sinks.ContainsKey(sinkData))
                {
                    ILogSink logSink = CreateSink(sinkData);
                    ms_Sinks.Add(sinkData, logSink);
                }

                return (ILogSink)ms_Sinks[sinkData];
            }
        }

        /// <summary>
        /// 根据Sink配置数据创建Sink对象
        /// </summary>
        /// <param name="sinkData">Sink配置数据</param>
        /// <returns>Sink对象</returns>
        private static ILogSink CreateSink(SinkData sinkData)
        {
            // The type must have a public constructor taking the data object; an unresolvable name
            // gives null and CreateInstance throws.
            Type type = System.Type.GetType(sinkData.TypeName);
            object[] parameters = new object[1] { sinkData };
            return (ILogSink)Activator.CreateInstance(type, parameters);
        }

        private static Hashtable ms_Sinks = null;

        private static readonly object ms_Lock = new object();
	}
}
