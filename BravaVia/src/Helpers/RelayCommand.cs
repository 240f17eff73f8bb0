using System;
using System.Windows.Input;

namespace BravaVia.Helpers
{
    /// <summary>
    /// RelayCommand
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// Execute is not null-checked here; passing null makes Execute throw when invoked.
        /// </summary>
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// CanExecute Predicate Constructor
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// RequerySuggested Event Handler
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Subscribing goes through CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own after input and focus changes; a manual CanExecuteChanged
            // raise is never needed.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Check for CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            // A command built without a predicate is always enabled.
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// Command Execute
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
