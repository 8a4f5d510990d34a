/*
 * Invokes an EventHandler<T> only when it has subscribers.
 */
using System;

namespace X
{
    /// <summary>
    /// 事件辅助类
    /// </summary>
    public static class EventHelper
    {
        public static void Raise<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            // The local copy keeps the delegate from changing between the null check and the call.
            EventHandler<T> handlerCopy = handler;
            if (handlerCopy != null)
            {
                handlerCopy(sender, args);
            }
        }
    }
}
