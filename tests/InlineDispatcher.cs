using System;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Tests
{
    /// <summary>
    /// Runs the UI-thread work at once on the caller's thread: the application's dispatcher would wait for a UI thread
    /// that tests have not.
    /// </summary>
    public sealed class InlineDispatcher : IDispatcher
    {
        public void Dispatch(Action action) => action();

        public T Dispatch<T>(Func<T> func) => func();

        public System.Windows.Threading.Dispatcher UnderlyingDispatcher => System.Windows.Threading.Dispatcher.CurrentDispatcher;
    }
}
