using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Gathers the messages of one type that arrive on the messenger within a delay and hands each
    /// registered recipient the whole batch once the delay has passed.
    /// </summary>
    public class MessageAggregator<TMessage>
    {
        private readonly IMessenger _messenger;
        private readonly TimeSpan _delay;
        private readonly object _lock = new object();
        private readonly Dictionary<object, Func<IList<TMessage>, Task>> _recipients = new Dictionary<object, Func<IList<TMessage>, Task>>();
        private List<TMessage> _pending = new List<TMessage>();
        private Timer _timer;

        public MessageAggregator(IMessenger messenger, TimeSpan delay)
        {
            _messenger = messenger;
            _delay = delay;
        }

        public void Register(object recipient, Func<IList<TMessage>, Task> handler)
        {
            lock (_lock)
            {
                // The aggregator subscribes to the messenger only while at least one recipient is
                // registered.
                if (_recipients.Count == 0)
                {
                    _messenger.Register<TMessage>(this, OnMessage);
                }
                // A recipient that registers again replaces its earlier handler.
                _recipients[recipient] = handler;
            }
        }

        public void Unregister(object recipient)
        {
            lock (_lock)
            {
                // Removing the last recipient unsubscribes. A batch already pending then goes to
                // no handler.
                if (_recipients.Remove(recipient) && _recipients.Count == 0)
                {
                    _messenger.Unregister<TMessage>(this);
                }
            }
        }

        private void OnMessage(TMessage message)
        {
            lock (_lock)
            {
                _pending.Add(message);
                // The timer starts with the first message of a batch and later messages don't
                // restart it. For example, with a 500 ms delay, messages at 0, 200 and 450 ms go
                // out together at 500 ms.
                if (_timer == null)
                {
                    // An infinite period makes the timer fire once.
                    _timer = new Timer(_ => Flush(), null, _delay, Timeout.InfiniteTimeSpan);
                }
            }
        }

        private void Flush()
        {
            List<TMessage> batch;
            List<Func<IList<TMessage>, Task>> handlers;
            lock (_lock)
            {
                // The list is swapped under the lock, so messages arriving while handlers run
                // start the next batch.
                batch = _pending;
                _pending = new List<TMessage>();
                // Clearing the timer lets the next message start a new one.
                _timer?.Dispose();
                _timer = null;
                handlers = _recipients.Values.ToList();
            }

            foreach (var handler in handlers)
            {
                try
                {
                    // Every handler gets the same list. The returned task is not awaited, so only
                    // exceptions thrown before it returns are logged here.
                    handler(batch);
                }
                catch (Exception ex)
                {
                    Logging.Log.DebugException(ex);
                }
            }
        }
    }
}
