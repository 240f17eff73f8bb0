/*
 * One-shot timer that runs a callback on an Rx IScheduler after a due time and passes itself in.
 * The callback is skipped if Dispose has cancelled the timer before the elapse check.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    internal class DwellTimer : IDisposable
    {
        private IDisposable _currentSequenceScheduled;
        private CancellationTokenSource _currentSequenceTokenSource;
        private readonly Action<DwellTimer> _action;
        public bool IsCompleted { get; private set; }

        public DwellTimer(IScheduler scheduler, TimeSpan dueTime, Action<DwellTimer> action)
        {
            _action = action;
            _currentSequenceTokenSource = new CancellationTokenSource();
            _currentSequenceScheduled = scheduler.Schedule(dueTime, TimerElapsed);
        }

        private void TimerElapsed()
        {
            // Set even when the callback is skipped, so it means only that the due time passed.
            IsCompleted = true;
            if (_currentSequenceTokenSource?.Token.IsCancellationRequested == false)
            {
                _action.Invoke(this);
            }
        }

        public void Dispose()
        {
            try
            {
                _currentSequenceTokenSource?.Cancel();

                try
                {
                    _currentSequenceScheduled?.Dispose();
                }
                catch (Exception ex)
                {
                    Dranetia.Phoenix.Common.Logging.Log.DebugException(ex);
                }
            }
            finally
            {
                // Cleared even if cancelling throws, so a second Dispose does nothing and a late
                // elapse sees a null token and skips the action.
                _currentSequenceTokenSource = null;
                _currentSequenceScheduled = null;
            }
        }
    }
}
