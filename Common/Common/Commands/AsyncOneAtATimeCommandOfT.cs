using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// An asynchronous command with a parameter that ignores executions while a previous one is still running.
    /// </summary>
    public class AsyncOneAtATimeCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;
        private Task _running;

        public AsyncOneAtATimeCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool IsExecuting => _running != null && !_running.IsCompleted;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter is T t ? t : default(T));
        }

        public Task ExecuteAsync(object parameter = null)
        {
            if (IsExecuting)
            {
                return _running;
            }
            _running = _execute(parameter is T t ? t : default(T));
            return _running;
        }

        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsync(parameter);
            }
            catch (Exception e)
            {
                Log.WarnException(e);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
