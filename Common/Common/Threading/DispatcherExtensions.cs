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
        /// The function's result, computed on the object's thread (at once when already there).
        /// </summary>
        public static T DispatchIfNeeded<T>(this DispatcherObject target, Func<T> func)
        {
            return target.Dispatcher.CheckAccess() ? func() : target.Dispatcher.Invoke(func);
        }

        /// <summary>
        /// The function's value, computed on the dispatcher's thread (at once when already there).
        /// </summary>
        public static T DispatchIfNeeded<T>(this Dispatcher dispatcher, Func<T> func)
        {
            return dispatcher.CheckAccess() ? func() : dispatcher.Invoke(func);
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

        /// <summary>
        /// Runs the action on the dispatcher's thread, as <see cref="IDispatcher.Dispatch(Action)"/> does.
        /// </summary>
        public static void Dispatch(this Dispatcher dispatcher, Action action)
        {
            dispatcher.DispatchIfNeeded(action);
        }
    }
}
