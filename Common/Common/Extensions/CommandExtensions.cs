using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class CommandExtensions
    {
        /// <summary>
        /// Executes the command when it can execute with the parameter.
        /// </summary>
        public static void ExecuteIfCan(this ICommand command, object parameter = null)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
