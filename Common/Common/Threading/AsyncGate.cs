using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// A gate that lets one caller through at a time: passing through closes it, OpenGate opens it
    /// for the next waiter.
    /// </summary>
    public class AsyncGate : IDisposable
    {
        private readonly SemaphoreSlim _semaphore;

        public AsyncGate(bool initialState)
        {
            _semaphore = new SemaphoreSlim(initialState ? 1 : 0, 1);
        }

        /// <summary>
        /// Completes when the gate opens for this caller, and closes it behind; throws
        /// TimeoutException when it stays closed for the whole timeout.
        /// </summary>
        public async Task WaitForGateToOpen(TimeSpan timeout)
        {
            if (!await _semaphore.WaitAsync(timeout).ConfigureAwait(false))
            {
                throw new TimeoutException();
            }
        }

        public void OpenGate()
        {
            lock (_semaphore)
            {
                if (_semaphore.CurrentCount == 0)
                {
                    _semaphore.Release();
                }
            }
        }

        public void Dispose()
        {
            _semaphore.Dispose();
        }
    }
}
