using System;
using System.Threading;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Coalesces calls that arrive close together into one run, one delay later. By default each call
    /// restarts the delay, so the run comes one delay after the last call. With runImmediately the
    /// delay counts from the first pending call and later calls don't move it. With withMax a steady
    /// stream of calls still runs at latest two delays after the first pending call. With keepInvoking
    /// the action of the latest call runs; without it the action of the first pending call. The run
    /// goes to the synchronization context (UI thread) of the last call, if it had one.
    /// </summary>
    public class ActionDelayer : IActionDelayer
    {
        private readonly TimeSpan _delay;
        private readonly bool _runImmediately;
        private readonly bool _keepInvoking;
        private readonly bool _withMax;
        private readonly object _sync = new object();
        private Timer _timer;
        private object _token;
        private Action<int> _action;
        private int _count;
        private DateTime _firstCall;
        private SynchronizationContext _context;
        private bool _disposed;

        public ActionDelayer(TimeSpan delay, bool runImmediately = false, bool keepInvoking = false, bool withMax = false)
        {
            _delay = delay;
            _runImmediately = runImmediately;
            _keepInvoking = keepInvoking;
            _withMax = withMax;
        }

        public ActionDelayer(TimeSpan delay, bool triggerInitialAction)
            : this(delay, triggerInitialAction, false, false)
        {
        }

        public bool IsRunning
        {
            get
            {
                lock (_sync)
                {
                    return _timer != null;
                }
            }
        }

        public void Execute(Action action)
        {
            Execute(count => action());
        }

        public void Execute(Action<int> action)
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                _context = SynchronizationContext.Current;
                if (_action == null || _keepInvoking)
                {
                    _action = action;
                }
                _count++;

                var now = DateTime.UtcNow;
                if (_timer == null)
                {
                    _firstCall = now;
                    _token = new object();
                    _timer = new Timer(OnElapsed, _token, _delay, Timeout.InfiniteTimeSpan);
                }
                else if (!_runImmediately)
                {
                    var due = _delay;
                    if (_withMax)
                    {
                        var left = _firstCall + _delay + _delay - now;
                        if (left < due)
                        {
                            due = left < TimeSpan.Zero ? TimeSpan.Zero : left;
                        }
                    }
                    _timer.Change(due, Timeout.InfiniteTimeSpan);
                }
            }
        }

        public void Stop()
        {
            lock (_sync)
            {
                _timer?.Dispose();
                _timer = null;
                _action = null;
                _count = 0;
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                _disposed = true;
            }
            Stop();
        }

        private void OnElapsed(object state)
        {
            Action<int> action;
            int count;
            SynchronizationContext context;
            lock (_sync)
            {
                if (_timer == null || state != _token)
                {
                    return;
                }
                _timer.Dispose();
                _timer = null;
                action = _action;
                count = _count;
                context = _context;
                _action = null;
                _count = 0;
            }

            if (context != null)
            {
                context.Post(s => Run(action, count), null);
            }
            else
            {
                Run(action, count);
            }
        }

        private static void Run(Action<int> action, int count)
        {
            try
            {
                action(count);
            }
            catch (Exception ex)
            {
                Log.Error("Delayed action failed", ex);
            }
        }
    }
}
