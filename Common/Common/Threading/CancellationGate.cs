using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// A gate that lets one caller through at a time (like <see cref="AsyncGate"/>) and hands each caller a cancellation
    /// token: Cancel, or a waiter that asks for it, cancels the token of the caller holding the gate, and Cancel also
    /// cancels the callers still waiting.
    /// </summary>
    public class CancellationGate : IDisposable
    {
        private readonly SemaphoreSlim _semaphore;
        private CancellationTokenSource _cts = new CancellationTokenSource();
        private int _cancelGeneration;
        private bool _disposed;

        public CancellationGate(bool initialState)
        {
            _semaphore = new SemaphoreSlim(initialState ? 1 : 0, 1);
        }

        /// <summary>
        /// Completes when the gate opens for this caller, and closes it behind; throws TimeoutException when it stays
        /// closed for the whole timeout. With shouldCancel the current holder's token is cancelled first.
        /// </summary>
        public async Task<CancellationToken> WaitForGateToOpen(TimeSpan timeout, bool shouldCancel = false)
        {
            var generation = Volatile.Read(ref _cancelGeneration);
            if (shouldCancel)
            {
                _cts.Cancel();
            }

            if (!await _semaphore.WaitAsync(timeout).ConfigureAwait(false))
            {
                throw new TimeoutException();
            }

            var cts = new CancellationTokenSource();
            if (generation != Volatile.Read(ref _cancelGeneration))
            {
                cts.Cancel();
            }
            Interlocked.Exchange(ref _cts, cts).Dispose();
            return cts.Token;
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

        /// <summary>
        /// Cancels the token of the caller holding the gate and of those waiting for it.
        /// </summary>
        public void Cancel()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(CancellationGate));
            }
            Interlocked.Increment(ref _cancelGeneration);
            _cts.Cancel();
        }

        public void Dispose()
        {
            _disposed = true;
            _semaphore.Dispose();
            _cts.Dispose();
        }
    }
}
