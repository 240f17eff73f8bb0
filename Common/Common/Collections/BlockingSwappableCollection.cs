using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// A producer/consumer collection over a SwappableQueue: consumers block until an item comes,
    /// adding is refused once CompleteAdding was called.
    /// </summary>
    public class BlockingSwappableCollection<T> : IEnumerable<StrongBox<T>> where T : class, ISwappable<T>
    {
        /// <summary>
        /// Every access to the queue holds _lock, which is also the monitor consumers wait on.
        /// </summary>
        private readonly SwappableQueue<T> _queue;
        private readonly object _lock = new object();

        public BlockingSwappableCollection(SwappableQueue<T> queue)
        {
            _queue = queue;
        }

        public bool IsAddingCompleted { get; private set; }

        public int Count
        {
            get { lock (_lock) { return _queue.Count; } }
        }

        public void Add(StrongBox<T> box, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            lock (_lock)
            {
                if (IsAddingCompleted)
                {
                    throw new InvalidOperationException("Adding was completed.");
                }
                // The queue may swap the item into a waiting box instead of queuing it; consumers
                // are woken either way.
                _queue.Enqueue(box);
                Monitor.PulseAll(_lock);
            }
        }

        public bool TryTake(out StrongBox<T> box)
        {
            lock (_lock)
            {
                return _queue.TryDequeue(out box);
            }
        }

        public void CompleteAdding()
        {
            lock (_lock)
            {
                // Wakes waiting consumers so they see the flag and stop once the queue is empty.
                IsAddingCompleted = true;
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Takes the items one by one, waiting for new ones, until adding is completed and the
        /// queue is empty or the token is cancelled.
        /// </summary>
        public IEnumerable<StrongBox<T>> GetConsumingEnumerable(CancellationToken cancellationToken)
        {
            // Cancelling pulses the monitor so a consumer blocked in Wait wakes and sees the
            // token.
            using (cancellationToken.Register(() => { lock (_lock) { Monitor.PulseAll(_lock); } }))
            {
                while (true)
                {
                    StrongBox<T> box;
                    lock (_lock)
                    {
                        // Items still queued are handed out after CompleteAdding; the loop ends
                        // only when the queue is empty.
                        while (!_queue.TryDequeue(out box))
                        {
                            if (IsAddingCompleted || cancellationToken.IsCancellationRequested)
                            {
                                yield break;
                            }
                            Monitor.Wait(_lock);
                        }
                    }
                    // Yielded outside the lock, so the consumer's work on the item doesn't block
                    // producers.
                    yield return box;
                }
            }
        }

        public IEnumerator<StrongBox<T>> GetEnumerator()
        {
            lock (_lock)
            {
                // A copy taken under the lock: enumeration sees a snapshot.
                return _queue.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
