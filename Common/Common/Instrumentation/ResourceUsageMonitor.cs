using System;
using System.Diagnostics;
using System.Threading;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Instrumentation
{
    /// <summary>
    /// Logs the memory, handles and threads of the named processes now and every few minutes, until disposed.
    /// </summary>
    public class ResourceUsageMonitor : IDisposable
    {
        private static readonly TimeSpan INTERVAL = TimeSpan.FromMinutes(5);
        private readonly object _sync = new object();
        private string[] _processNames = new string[0];
        private Timer _timer;

        public void MonitorProcess(params string[] processNames)
        {
            lock (_sync)
            {
                // Replaces the list rather than adding to it; a running timer uses the new list
                // from its next tick.
                _processNames = processNames;
                if (_timer == null)
                {
                    // Created only once: it logs at once, then every five minutes; after Dispose,
                    // a new call starts a fresh timer.
                    _timer = new Timer(_ => LogUsage(), null, TimeSpan.Zero, INTERVAL);
                }
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                // A tick that is already running can still log after this returns.
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void LogUsage()
        {
            string[] processNames;
            lock (_sync)
            {
                // Only the reference is taken under the lock; process lookups run outside it.
                processNames = _processNames;
            }

            foreach (var processName in processNames)
            {
                foreach (var process in Process.GetProcessesByName(processName))
                {
                    using (process)
                    {
                        try
                        {
                            // These reads fail if the process has exited or access is denied; then
                            // a debug line is written and the loop goes on.
                            Log.InfoFormat("Resource use of {0} ({1}): private memory {2:N0} KB, working set {3:N0} KB, {4} handles, {5} threads.",
                                processName, process.Id, process.PrivateMemorySize64 / 1024, process.WorkingSet64 / 1024, process.HandleCount, process.Threads.Count);
                        }
                        catch (Exception e) when (e is InvalidOperationException || e is NotSupportedException || e is System.ComponentModel.Win32Exception)
                        {
                            Log.DebugException($"Could not read the resource use of {processName}.", e);
                        }
                    }
                }
            }
        }
    }
}
