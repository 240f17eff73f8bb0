using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.Alerts
{
    /// <summary>
    /// The event connection to one system. While enabled it reads the system's new events every
    /// second and hands each event, oldest first and once only, to its callbacks; the first read
    /// after enabling tells them the connection is established.
    /// </summary>
    public class WebSocketManager : IDisposable
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);
        /// <summary>
        /// At most this many events are read per poll.
        /// </summary>
        private const int MAX_EVENTS = 500;

        private readonly IList<IWebSocketManagerCallbacks> _callbacks;
        /// <summary>
        /// Ids already handed on. Every poll reads again from the time of enabling, so this set is
        /// what stops an event from going out twice.
        /// </summary>
        private readonly HashSet<string> _seenEventIds = new HashSet<string>();
        private readonly object _lock = new object();
        private CancellationTokenSource _cancellation;
        private bool _enabled;

        public WebSocketManager(ISerSystem system, IList<IWebSocketManagerCallbacks> callbacks, bool isAlarmConnection = false)
        {
            System = system;
            // A null list means no callbacks. The list is copied before each pass, so a callback
            // may add or remove callbacks meanwhile.
            _callbacks = callbacks ?? new List<IWebSocketManagerCallbacks>();
        }

        public ISerSystem System { get; }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                // Locked so a quick series of sets starts at most one loop per enabling.
                lock (_lock)
                {
                    if (_enabled == value)
                    {
                        return;
                    }
                    _enabled = value;
                    if (value)
                    {
                        _cancellation = new CancellationTokenSource();
                        // Only events from the moment of enabling are read, and every poll of this
                        // loop uses that same starting time.
                        DateTime since = DateTime.UtcNow;
                        CancellationToken token = _cancellation.Token;
                        // The loop runs on the thread pool, so setting Enabled returns without
                        // waiting for a read.
                        Task.Run(() => ReadLoop(since, token));
                    }
                    else
                    {
                        // The loop ends at its next wait; a read already under way still finishes.
                        _cancellation?.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the events since the given time once and hands on those not seen yet. Returns
        /// false when the system could not be read.
        /// </summary>
        private async Task<bool> ReadEvents(DateTime since)
        {
            IList<ISerEvent> events;
            try
            {
                events = await System.GetRetroactiveWebSocketEvents(MAX_EVENTS, since);
            }
            catch (Exception ex)
            {
                Log.WarnException("Reading the events of " + System?.Name + " failed.", ex);
                // A failed read is logged here, and the next poll tries again.
                return false;
            }
            // Reversed before handing on, so events go out oldest first.
            foreach (ISerEvent serEvent in (events ?? new List<ISerEvent>()).Reverse())
            {
                // After a quick disable and enable, an old loop may still be finishing a read
                // alongside the new one. Add under the lock lets only one of them hand each event
                // on.
                lock (_seenEventIds)
                {
                    if (!_seenEventIds.Add(serEvent.ID))
                    {
                        continue;
                    }
                }
                foreach (IWebSocketManagerCallbacks callback in _callbacks.ToList())
                {
                    await callback.WebSocketEventReceived(this, serEvent);
                }
            }
            return true;
        }

        private async Task ReadLoop(DateTime since, CancellationToken token)
        {
            bool established = false;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    if (!established)
                    {
                        // Set before calling the callbacks, so the connection is announced once
                        // per enabling, before the first read and whether or not that read
                        // succeeds.
                        established = true;
                        foreach (IWebSocketManagerCallbacks callback in _callbacks.ToList())
                        {
                            await callback.WebSocketConnectionEstablished(this);
                        }
                    }
                    await ReadEvents(since);
                    // Disabling cancels this wait, which throws OperationCanceledException and
                    // ends the loop at once.
                    await Task.Delay(PollInterval, token);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    Log.WarnException("Event connection error.", ex);
                }
            }
        }

        public void Dispose()
        {
            // Disabling cancels the loop before its token source is disposed.
            Enabled = false;
            _cancellation?.Dispose();
        }
    }
}
