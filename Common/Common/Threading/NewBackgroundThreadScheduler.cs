using System;
using System.Reactive.Concurrency;
using System.Threading;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Runs work on new background threads named after their owner, so that they never keep the process alive.
    /// </summary>
    public class NewBackgroundThreadScheduler : IScheduler
    {
        private readonly NewThreadScheduler _scheduler;

        public NewBackgroundThreadScheduler(string threadName)
        {
            // Background threads let the process exit while work is still pending. Threads made
            // for separate scheduled items all carry the same name.
            _scheduler = new NewThreadScheduler(start => new Thread(start) { Name = threadName, IsBackground = true });
        }

        /// <summary>
        /// Time comes from the wrapped scheduler, so due times follow its clock.
        /// </summary>
        public DateTimeOffset Now => _scheduler.Now;

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return _scheduler.Schedule(state, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return _scheduler.Schedule(state, dueTime, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return _scheduler.Schedule(state, dueTime, action);
        }
    }
}
