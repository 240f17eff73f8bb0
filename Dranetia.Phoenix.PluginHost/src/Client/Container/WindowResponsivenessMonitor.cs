/*
 * Watches a window for hangs. Every second it runs a check that sends the window a message through
 * SendMessageTimeout on a pool thread, and it waits for that check within ResponsivenessTimeout.
 * If the wait times out, it logs a warning and kills the current process. A lock-guarded flag
 * keeps a new check from sending another message while an earlier one is still waiting.
 */
using System;
using Dranetia.Phoenix.Interfaces.Log;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.PluginHost.Client.Container
{
    public class WindowResponsivenessMonitor : IDisposable
    {
        public static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(1);
        public static readonly TimeSpan ResponsivenessTimeout = TimeSpan.FromSeconds(30);

        private readonly object _checkIntervalLock = new object();
        private readonly IntPtr _windowHandle;
        private readonly ILogger _logger;
        private readonly IDisposable _timeoutCheckSubscription;
        /// <summary>
        /// True while a SendMessageTimeout call is in progress; guarded by _checkIntervalLock.
        /// </summary>
        private bool _checkIntervalWaiting;

        /// <summary>
        /// Runs the checks on the thread pool scheduler.
        /// </summary>
        public WindowResponsivenessMonitor(IntPtr windowHandle, ILogger logger)
            : this(windowHandle, logger, ThreadPoolScheduler.Instance)
        {
        }

        public WindowResponsivenessMonitor(IntPtr windowHandle, ILogger logger, IScheduler scheduler)
        {
            _windowHandle = windowHandle;
            _logger = logger;
            // Ticks start once the constructor subscribes and continue until Dispose.
            _timeoutCheckSubscription = Observable
                .Interval(CheckInterval)
                .Select(_ => Unit.Default)
                .ObserveOn(scheduler)
                .Subscribe(p => CheckForUIResponsiveness());
        }

        public void Dispose()
        {
            _timeoutCheckSubscription.Dispose();
        }

        private void CheckForUIResponsiveness()
        {
            try
            {
                // Wait blocks the thread handling this tick until the check finishes or times out.
                CheckIfWindowIsPumpingMessageQueue().TimeoutAfter(ResponsivenessTimeout).Wait();
            }
            catch (TimeoutException)
            {
                Kill();
            }
            catch (AggregateException ex)
            {
                // Wait wraps task failures in an AggregateException, so a timeout can also arrive
                // here.
                if (ex.InnerExceptions.OfType<TimeoutException>().Any())
                {
                    Kill();
                }
                else
                {
                    // Any other failure is logged and rethrown, wrapped in a new exception.
                    _logger.Warn($"Window {_windowHandle.ToInt32()} is not responsive.");
                    throw new Exception("Timeout check failed.", ex);
                }
            }
        }

        private Task CheckIfWindowIsPumpingMessageQueue()
        {
            return Task.Run(() =>
            {
                lock (_checkIntervalLock)
                {
                    // If a previous check is still waiting on the window, this one completes at
                    // once without sending, so calls don't pile up on a hung window.
                    if (_checkIntervalWaiting)
                        return;
                    _checkIntervalWaiting = true;
                }

                // If the window has died, we will get back false.
                // Note: In the past we used SendMessage which can freeze our host container
                // if the plugin hangs. Be cautious if you decide to change back to SendMessage.

                UIntPtr messageResultDoesNotMatter;
                // Message 0 is a no-op; the call keeps waiting while the window is hung, so the
                // timeout also bounds it.
                Win32.SendMessageTimeout(_windowHandle,
                    0,
                    UIntPtr.Zero,
                    IntPtr.Zero,
                    SendMessageTimeoutFlags.SMTO_BLOCK | SendMessageTimeoutFlags.SMTO_NOTIMEOUTIFNOTHUNG,
                    (uint)ResponsivenessTimeout.TotalMilliseconds,
                    out messageResultDoesNotMatter);

                // Cleared after the call returns, whether the window answered or the send gave up.
                lock (_checkIntervalLock)
                {
                    _checkIntervalWaiting = false;
                }
            });
        }

        private void Kill()
        {
            _logger.Warn("Plugin is hung.");
            // Ends the whole current process, not just the window.
            Process.GetCurrentProcess().Kill();
        }
    }
}
