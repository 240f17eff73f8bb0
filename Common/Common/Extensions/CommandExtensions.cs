using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class CommandExtensions
    {
        /// <summary>
        /// Executes the command when it can execute with the parameter.
        /// </summary>
        /// <summary>
        /// Tells the command's users to ask CanExecute again, for the command types that can.
        /// </summary>
        public static void RaiseCanExecuteChanged(this ICommand command)
        {
            switch (command)
            {
                case GalaSoft.MvvmLight.Command.RelayCommand relayCommand:
                    relayCommand.RaiseCanExecuteChanged();
                    break;
                case Dranetia.Phoenix.Common.Commands.StrongActionRelayCommand strongCommand:
                    strongCommand.RaiseCanExecuteChanged();
                    break;
                default:
                    CommandManager.InvalidateRequerySuggested();
                    break;
            }
        }

        public static void ExecuteIfCan(this ICommand command, object parameter = null)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
