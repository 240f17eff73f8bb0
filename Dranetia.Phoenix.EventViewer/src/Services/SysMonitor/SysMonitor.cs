/*
 * Polls the plugin host for connected systems every five seconds and raises OnSystemsChanged with
 * what was added, changed or removed since the previous poll. Start launches the polling loop as a
 * background task, and Stop cancels it and waits for it to end; a second Start first stops the
 * running loop. A single-slot semaphore keeps one comparison pass running at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.EventViewer.Services.Host;
using Dranetia.Phoenix.EventViewer.Services.SysMonitor.Types;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.EventViewer.Services.SysMonitor
{
    internal class SysMonitor
    {
        private readonly IPluginHost _pluginHost;
        private readonly ILogger _logger;
        private Task _monitorTask;
        private CancellationTokenSource _monitorTokenSource;

        private readonly SemaphoreSlim _sysLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Last compared host result; it starts empty, so the first poll reports every connected
        /// system as added.
        /// </summary>
        private IList<SystemInfo> _sysCache = new List<SystemInfo>();

        public event EventHandler<SystemChangedArgs> OnSystemsChanged;

        public SysMonitor(IPluginHost pluginHost, ILogger logger)
        {
            _pluginHost = pluginHost;
            _logger = logger;
        }

        public bool IsRunning
        {
            get { return _monitorTask != null && !_monitorTask.IsCompleted; }
        }

        public async Task Start()
        {
            if (IsRunning)
            {
                await Stop();
            }

            _monitorTokenSource = new CancellationTokenSource();
            // The loop task is not awaited; Start returns at the loop's first await, and IsRunning
            // reads this task.
            _monitorTask = DoMonitorWork(_monitorTokenSource.Token);
        }

        public async Task Stop()
        {
            if (IsRunning)
            {
                _monitorTokenSource.Cancel();
                await _monitorTask;
                _monitorTask = null;
                _monitorTokenSource = null;
            }
        }

        private async Task DoMonitorWork(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await GetConnectedSystems();
                    await Task.Delay(5 * 1000, token);
                }
                catch
                {
                    // A cancelled delay also lands here, so after Stop the loop waits about one
                    // more second before it sees the token and ends.
                    await Task.Delay(1 * 1000); // need a backoff timeout on errors.
                }
            }
        }

        private void FireOnSystemsChanged(ICollection<SystemInfo> connected, ICollection<SystemInfo> added, ICollection<SystemInfo> removed, ICollection<SystemInfo> changed)
        {
            OnSystemsChanged?.Invoke(this, new SystemChangedArgs(connected, added, removed, changed));
        }

        private async Task GetConnectedSystems()
        {
            // A call made while another pass holds the lock returns at once instead of queuing
            // behind it.
            if (_sysLock.CurrentCount == 0)
            {
                return;
            }

            await _sysLock.WaitAsync();

            try
            {
                _logger.Debug("Processing Connected Systems");

                var added = new List<SystemInfo>();
                var removed = new List<SystemInfo>();
                var changed = new List<SystemInfo>();

                var connected = await _pluginHost.GetConnectedSystems();
                // Duplicate Ids keep their first entry, so one repeated Id does not stop later
                // rounds from comparing.
                var cached = _sysCache.GroupBy(s => s.Id).ToDictionary(g => g.Key, g => g.First());
                // Every cached entry starts as a removal candidate and is struck off when a
                // connected system with its Id appears. Example: cache A,B and host result B',C
                // with B' unequal to B gives changed B', added C, removed A.
                var remaining = cached.Values.ToList();

                foreach (var s in _sysCache)
                {
                    _logger.Debug($"Cached Connected System: {s.Name}:{s.Id}");
                }

                foreach (var c in connected)
                {
                    _logger.Debug($"Connected System: {c.Name}:{c.Id}");

                    if (cached.ContainsKey(c.Id))
                    {
                        var tmp = cached[c.Id];
                        if (!c.Equals(tmp))
                        {
                            changed.Add(c);
                        }

                        remaining.Remove(tmp);
                    }
                    else
                    {
                        added.Add(c);
                    }
                }

                removed = remaining;

                if (added.Count > 0 || removed.Count > 0 || changed.Count > 0)
                {
                    FireOnSystemsChanged(connected, added, removed, changed);
                }

                // The cache is replaced after every successful pass, with or without changes; if
                // the pass throws, the old cache stays and the next poll compares against it
                // again.
                _sysCache = connected;
            }
            catch (Exception x)
            {
                Log.DebugException(x);
            }
            finally
            {
                _sysLock.Release();
            }
        }
    }
}
