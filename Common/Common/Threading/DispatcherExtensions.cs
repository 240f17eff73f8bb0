using System;
using System.Windows.Threading;

namespace Dranetia.Phoenix.Common.Threading
{
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Runs the action on the object's thread, at once when already there.
        /// </summary>
        public static void DispatchIfNeeded(this DispatcherObject target, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (target.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                target.Dispatcher.Invoke(action, priority);
            }
        }

        /// <summary>
        /// Runs the action on the dispatcher's thread, at once when already there.
        /// </summary>
        public static void DispatchIfNeeded(this Dispatcher dispatcher, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action, priority);
            }
        }
    }
}
