using System;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Runs a piece of work on its own background thread each time it is signalled. Signals that
    /// arrive while the work runs are folded into one more run.
    /// </summary>
    public class SignalThread : IDisposable
    {
        private readonly Func<Task> _work;
        private readonly AutoResetEvent _signal = new AutoResetEvent(false);
        private readonly Thread _thread;
        private volatile bool _disposed;

        public SignalThread(Func<Task> work)
        {
            _work = work;
            _thread = new Thread(Run) { IsBackground = true, Name = nameof(SignalThread) };
        }

        public void Start()
        {
            _thread.Start();
        }

        public void Signal()
        {
            if (!_disposed)
            {
                _signal.Set();
            }
        }

        private void Run()
        {
            while (true)
            {
                _signal.WaitOne();
                if (_disposed)
                {
                    return;
                }

                try
                {
                    _work().GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _signal.Set();
            }
        }
    }
}
