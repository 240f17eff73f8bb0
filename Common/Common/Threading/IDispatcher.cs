using System;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Runs work on the UI thread.
    /// </summary>
    public interface IDispatcher
    {
        void Dispatch(Action action);

        T Dispatch<T>(Func<T> func);

        /// <summary>
        /// The WPF dispatcher the work runs on (null where there is none).
        /// </summary>
        System.Windows.Threading.Dispatcher UnderlyingDispatcher { get; }
    }
}
