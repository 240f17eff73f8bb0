using System;
using System.Windows.Threading;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// IDispatcher over a WPF Dispatcher: runs at once when already on its thread, else invokes.
    /// </summary>
    public class ApplicationDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public ApplicationDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        }

        public Dispatcher UnderlyingDispatcher => _dispatcher;

        public void Dispatch(Action action)
        {
            // Already on the dispatcher's thread, the action runs inline instead of being queued
            // behind the caller.
            if (_dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // Invoke blocks until the action has run and rethrows what it throws.
                _dispatcher.Invoke(action);
            }
        }

        public T Dispatch<T>(Func<T> func)
        {
            return _dispatcher.CheckAccess() ? func() : _dispatcher.Invoke(func);
        }
    }
}
