using System;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// A command that keeps a strong reference to its action, so a lambda that only the command holds
    /// (for example a dialog button's) is never collected before the button is clicked.
    /// </summary>
    public class StrongActionRelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<bool> _canExecute;

        public StrongActionRelayCommand(Action execute, Func<bool> canExecute = null)
            : this(_ => execute(), canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        public StrongActionRelayCommand(Action<object> execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
