using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// Runs an asynchronous delegate each time it is executed.
    /// </summary>
    public class AsyncDelegateCommand : AsyncDelegateCommand<object>
    {
        public AsyncDelegateCommand(Func<Task> execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }
    }
}
