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

        private EventHandler _canExecuteChanged;

        /// <summary>
        /// Raised by RaiseCanExecuteChanged and, as for WPF's own commands, whenever WPF suggests a requery (input
        /// such as a typed password that the view model doesn't see).
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { _canExecuteChanged += value; System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { _canExecuteChanged -= value; System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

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
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
