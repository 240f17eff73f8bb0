using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// Runs an asynchronous delegate with the command parameter each time it is executed; a
    /// parameter of another type is passed as default(T).
    /// </summary>
    public class AsyncDelegateCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public AsyncDelegateCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter is T t ? t : default(T));
        }

        public virtual Task ExecuteAsync(object parameter = null)
        {
            return _execute(parameter is T t ? t : default(T));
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
