/*
 * Manages per-alert snooze timers keyed by alert.GetKey(), running on the UI scheduler. Snooze
 * replaces any timer for the key, starts a new one and marks the alert snoozed. The timer
 * elapsing, an acknowledged update or a removal all lead to Wakeup, which on the dispatcher drops
 * the timer and, if the alerts manager still lists the alert, unsnoozes it and notifies the
 * manager. The _timers dictionary is the shared state every method reads or changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using System.Reactive.Concurrency;

namespace Dranetia.Phoenix.UI.Alerts
{
    public class SnoozeManager
    {
        private readonly IAlertsManager _alertsManager;
        private readonly IScheduler _scheduler;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// At most one timer per alert key.
        /// </summary>
        private readonly Dictionary<object, KeyedTimer> _timers = new Dictionary<object, KeyedTimer>();

        public SnoozeManager(IAlertsManager alertsManager, ISchedulerFactory schedulerFactory, IDispatcher dispatcher)
        {
            _alertsManager = alertsManager;
            _scheduler = schedulerFactory.GetUIScheduler();
            _dispatcher = dispatcher;
        }

        public void Snooze(IAlert alert, int durationInSeconds)
        {
            var alertId = alert.GetKey();
            // Re-snoozing replaces the old timer, so the Add below never meets a duplicate key.
            ClearTimer(alertId);

            var timer = new KeyedTimer(alertId, _scheduler);
            _timers.Add(alertId, timer);
            timer.Interval = TimeSpan.FromSeconds(durationInSeconds);
            timer.Elapsed += wakeupTimer_Elapsed;
            timer.Start();
            alert.IsSnoozed = true;

            Log.DebugFormat("Event ({0}) snoozed until {1}.", alertId, DateTime.UtcNow.Add(timer.Interval).ToLocalTime());
        }

        private void ClearTimer(object key)
        {
            if (_timers.ContainsKey(key))
            {
                _timers[key].Dispose();
                _timers.Remove(key);
            }
        }

        private void wakeupTimer_Elapsed(object sender, EventArgs e)
        {
            var timer = sender as KeyedTimer;
            Wakeup(timer.Key);
        }

        private void Wakeup(object key)
        {
            // Clearing and lookup run through the dispatcher, not on the timer's callback
            // directly.
            _dispatcher.Dispatch(() =>
            {
                ClearTimer(key);
                // Found by the key's string form; if the alert is gone, only the timer is dropped.
                var evt = _alertsManager.Alerts.Find(key.AsString());
                if (evt != null)
                {
                    evt.IsSnoozed = false;
                    _alertsManager.OnSnoozeWakeup(evt);
                    Log.DebugFormat("Event ({0}) woke up.", key);
                }
                else
                {
                    Log.DebugFormat("Event ({0}) snooze timer cleared.", key);
                }
            });
        }

        public void Clear()
        {
            // Keys are copied first because ClearTimer removes entries from the dictionary.
            var keys = _timers.Keys.ToList();
            foreach (var key in keys)
            {
                ClearTimer(key);
            }
        }

        public void AlertUpdated(IAlert alert)
        {
            var key = alert.GetKey();
            if (_timers.ContainsKey(key))
            {
                // Any of these acknowledgement states ends the snooze early.
                if ((alert.AckState == "acked") || (alert.AckState == "auto_acked") ||
                    (alert.AckState == "no_ack_needed"))
                {
                    Wakeup(key);
                }
                else if (!alert.IsSnoozed)
                {
                    // Restores the flag when an update cleared it while the timer is still
                    // running.
                    alert.IsSnoozed = true;
                }
            }
        }

        public void AlertRemoved(object key)
        {
            // Wakes up even when no timer exists for the key; then only the "cleared" message is
            // logged if the alert is no longer listed.
            Wakeup(key);
        }

        public bool Contains(IAlert alert)
        {
            var key = alert.GetKey();
            return _timers.ContainsKey(key);
        }
    }
}
