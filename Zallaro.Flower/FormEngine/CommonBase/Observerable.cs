using System;
using System.Collections.Generic;

namespace Zallaro.Flower.FormEngine.CommonBase
{
    /// <summary>
    /// Observerable 的摘要说明。
    /// </summary>
    public class Observerable
    {
        /// <summary>
        /// Observers are stored by their ToString() text. Two observers with the same text count as
        /// one.
        /// </summary>
        private Dictionary<string, object> m_ListObserver;
        
		/// <summary>
		/// Observerable 构造。
		/// </summary>
		public Observerable()
		{
            this.m_ListObserver = new Dictionary<string, object>();
		}

        /// <summary>
        /// 增加观察者
        /// </summary>
        /// <param name="p_iObserver">观察者接口</param>
        public void AddObserver(IObserver p_iObserver)
        {
            // A second observer whose ToString() matches an existing key replaces the earlier one,
            // so a re-initialised engine notifies the objects it has just loaded.
            string observerKey = p_iObserver.ToString();
            m_ListObserver[observerKey] = p_iObserver;
		}

        /// <summary>
        /// 删除观察者
        /// </summary>
        /// <param name="p_iObserver">观察者接口</param>
        public void DeleteObserver(IObserver p_iObserver)
        {
            // Removes whatever observer holds the same ToString() key, which may be a different
            // instance.
            string observerKey = p_iObserver.ToString();
            this.m_ListObserver.Remove(observerKey);
		}   
        
        /// <summary>
        /// 事件通告方法
        /// </summary>
        /// <param name="p_intEvent">导致状态变化的事件</param>
        /// <param name="p_objSource">相关的触发事件的数据</param>
        public void NotifyObserver(int p_intEvent, object p_objSource)
        {
            IObserver observer;

                // Observers must not add or remove observers from inside Update. Changing the
                // dictionary during this foreach throws.
                foreach (KeyValuePair<string, object> listItem in m_ListObserver)
                {
                    observer = (IObserver)listItem.Value;
                    if (observer != null)
                    {
                        try
                        {
                            // The caller is passed as the third argument, so observers can tell
                            // which notifier sent the event.
                            observer.Update(p_intEvent, p_objSource, this);
                        }
                        catch
                        {
                            // The first observer that throws stops notification. Observers after
                            // it get nothing.
                            throw;
                        }
                    }
                }
        }
    }
}
