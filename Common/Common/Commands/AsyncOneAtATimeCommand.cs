using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// An asynchronous command that ignores executions while a previous one is still running.
    /// </summary>
    public class AsyncOneAtATimeCommand : AsyncOneAtATimeCommand<object>
    {
        public AsyncOneAtATimeCommand(Func<Task> execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }
    }
}
