using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// An asynchronous command with a parameter that ignores executions while a previous one is still running.
    /// </summary>
    public class AsyncOneAtATimeCommand<T> : AsyncDelegateCommand<T>
    {
        private Task _running;

        public AsyncOneAtATimeCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public override Task ExecuteAsync(object parameter = null)
        {
            if (_running == null || _running.IsCompleted)
            {
                _running = base.ExecuteAsync(parameter);
            }
            return _running;
        }
    }
}
