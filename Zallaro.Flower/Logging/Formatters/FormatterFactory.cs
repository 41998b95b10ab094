using System;
using System.Collections;

using Zallaro.Flower.Logging.Config;

namespace Zallaro.Flower.Logging.Formatters
{
	/// <summary>
	/// Formatter工厂
	/// </summary>
	public class FormatterFactory
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		private FormatterFactory()
		{
		}

        /// <summary>
        /// 获得Formatter对象
        /// </summary>
        /// <param name="formatterData">Formatter数据</param>
        /// <returns>~</returns>
        public static ILogFormatter GetFormatter(FormatterData formatterData)
        {
            if (formatterData == null)
            {
                throw new System.ArgumentNullException("formatterData");
            }

            // The cache is locked, so concurrent first calls for the same data add it only once.
            lock (ms_Lock)
            {
                if (ms_Formatters == null)
                {
                    ms_Formatters = new Hashtable();
                }
           
                // Keys are FormatterData instances compared by reference, so formatters are shared
                // among all destinations naming the same formatter.
                if (!ms_Formatters.ContainsKey(formatterData))
                {
                    ILogFormatter logFormatter = CreateFormatter(formatterData);
                    ms_Formatters.Add(formatterData, logFormatter);
                }

                return (ILogFormatter)ms_Formatters[formatterData];
            }
        }

		/// <summary>
		/// 创建Formatter对象
		/// </summary>
		/// <param name="formatterData">Formatter配置数据</param>
		/// <returns>~</returns>
		private static ILogFormatter CreateFormatter(FormatterData formatterData)
		{
            // The configured type must have a public constructor taking the data object; an
            // unresolvable name gives null and CreateInstance throws.
            Type type = System.Type.GetType(formatterData.TypeName);
            object[] parameters = new object[1] { formatterData };

		    return (ILogFormatter)Activator.CreateInstance(type,parameters);
		}

        private static Hashtable ms_Formatters = null;

        private static readonly object ms_Lock = new object();
	}
}
