using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// The user interface's synchronization context, captured at start: runs work on the UI thread (inline when the
    /// caller is already on it, or when no context was captured).
    /// </summary>
    public static class UIContext
    {
        private static SynchronizationContext _context;

        /// <summary>
        /// Without a context, the calling thread's current one is taken.
        /// </summary>
        public static void Init(SynchronizationContext context)
        {
            _context = context ?? SynchronizationContext.Current;
        }

        public static void Send(Action action)
        {
            if (IsOnContext)
            {
                action();
                return;
            }
            _context.Send(_ => action(), null);
        }

        /// <summary>
        /// Runs the functions one after another on the UI thread.
        /// </summary>
        public static async Task ExecuteAsync(params Func<Task>[] functions)
        {
            foreach (var function in functions)
            {
                await RunOnContext(function);
            }
        }

        private static bool IsOnContext => _context == null || SynchronizationContext.Current == _context;

        private static Task RunOnContext(Func<Task> function)
        {
            if (IsOnContext)
            {
                return function();
            }

            var started = new TaskCompletionSource<Task>();
            _context.Post(_ =>
            {
                try
                {
                    started.SetResult(function());
                }
                catch (Exception ex)
                {
                    started.SetException(ex);
                }
            }, null);
            return started.Task.Unwrap();
        }
    }
}
