using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// A toggle command whose executions within a short window are consolidated: when the window
    /// closes, the action runs once if the toggle was executed an odd number of times, and not at
    /// all when the toggles cancelled each other out.
    /// </summary>
    public class ConsolidatingToggleCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;
        private readonly int _consolidationMilliseconds;
        private readonly IDispatcher _dispatcher;
        private int _pendingToggles;

        public ConsolidatingToggleCommand(Action execute, Func<bool> canExecute, int consolidationMilliseconds, IDispatcher dispatcher)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            _consolidationMilliseconds = consolidationMilliseconds;
            _dispatcher = dispatcher;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            if (Interlocked.Increment(ref _pendingToggles) == 1)
            {
                Task.Delay(_consolidationMilliseconds).ContinueWith(_ => Flush());
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Flush()
        {
            int toggles = Interlocked.Exchange(ref _pendingToggles, 0);
            if (toggles % 2 == 0)
            {
                return;
            }

            if (_dispatcher != null)
            {
                _dispatcher.Dispatch(_execute);
            }
            else
            {
                _execute();
            }
        }
    }
}
