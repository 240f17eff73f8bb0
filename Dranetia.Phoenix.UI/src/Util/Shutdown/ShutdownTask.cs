/*
 * Coordinates closing a set of plugins, then runs a completion callback once. After Plugins is
 * set, Init mirrors them into UnresponsivePlugins and hooks each plugin's ReadyForShutdown to
 * remove it from that list. SendCloseToPlugins fires every plugin's PrimaryAction and starts a
 * five-second timer. When the list empties, or the timer finds it empty, ExecuteShutdownAction
 * runs ShutdownAction(true) on the dispatcher. If plugins remain when the timer fires, a dialog
 * offers Force Shutdown, which runs each remaining plugin's SecondaryAction, or Cancel, which
 * resets them and runs ShutdownAction(false); a lock-guarded flag lets the callback run at most
 * once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Humanizer;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Dialogs;
using Task = System.Threading.Tasks.Task;

namespace Dranetia.Phoenix.UI.Util.Shutdown
{
    public class ShutdownTask : IDisposable, ISwappable<ShutdownTask>, IEquatable<ShutdownTask>
    {
        /// <summary>
        /// Grace period between sending the close and checking for plugins that have not reported
        /// ready.
        /// </summary>
        private static readonly TimeSpan PluginWaitTime = 5.Seconds();

        /// <summary>
        /// Starts as Disposable.Empty so StartShutdownTimer and Dispose can call Dispose without a
        /// null check.
        /// </summary>
        private IDisposable _shutdownTimerSubscription = Disposable.Empty;
        /// <summary>
        /// Completed through TrySetResult only, so a second completion attempt is ignored rather
        /// than throwing.
        /// </summary>
        private readonly TaskCompletionSource<bool> _processingTask = new TaskCompletionSource<bool>();
        private readonly object _executedLock = new object();
        private readonly IDispatcher _dispatcher;
        private readonly System.Reactive.Concurrency.IScheduler _scheduler;
        private readonly IModalDialogService _modalDialogService;
        private ActionableItemDialog _dlg;

        /// <summary>
        /// Read and written only under _executedLock.
        /// </summary>
        private bool _executed;

        public ShutdownTask(IDispatcher dispatcher, ISchedulerFactory schedulerFactory, IModalDialogService modalDialogService)
        {
            _dispatcher = dispatcher;
            _scheduler = schedulerFactory.GetUIScheduler();
            _modalDialogService = modalDialogService;
        }

        public object ObjectToShutdown { get; set; }

        public Action<bool> ShutdownAction { get; set; }

        public object SwapObject { get; set; }

        /// <summary>
        /// Forwarded unchanged to every plugin's PrimaryAction and SecondaryAction.
        /// </summary>
        public bool CancelClose { get; set; }

        public IList<ICanShutdown> Plugins { get; set; }

        public Task<bool> Task => _processingTask.Task;

        public ObservableCollection<IActionableItem> UnresponsivePlugins { get; set; }

        /// <summary>
        /// Plugins must be assigned first and Init must run before SendCloseToPlugins, which
        /// iterates UnresponsivePlugins. With an empty Plugins list no removal ever happens, so
        /// completion can only come from the timer.
        /// </summary>
        public void Init()
        {
            UnresponsivePlugins = SynchronizedObservableCollection<IActionableItem>.Create(_dispatcher, Plugins);
            UnresponsivePlugins.CollectionChanged += UnresponsivePlugins_CollectionChanged;
            foreach (var plugin in Plugins)
            {
                plugin.ReadyForShutdown += HandlePluginReadyForShutdown;
            }
        }

        private void StartShutdownTimer()
        {
            _shutdownTimerSubscription.Dispose();
            // Runs ShutdownTimerElapsed once on the UI scheduler after PluginWaitTime; disposing
            // the previous subscription first means a repeat call restarts the wait instead of
            // adding a second timer.
            _shutdownTimerSubscription = _scheduler.Schedule(PluginWaitTime, ShutdownTimerElapsed);
        }

        /// <summary>
        /// Sends a close to the plugin cells and starts the shutdown timer.
        /// </summary>
        public Task SendCloseToPlugins()
        {
            // The timer starts before the closes are sent, so the five seconds include the time
            // spent dispatching them.
            StartShutdownTimer();

            if(Plugins.Count > 1 && SwapObject != null)
            {
                Log.Warn("The swap object should only be used with a single Plugin Cell.");
            }

            Log.Debug("Sending Shutdown to Plugins.");
            // NOTE: Creating a new list here to prevent the collection from being modified while we're iterating of it
            var taskList = new List<Task>();
            foreach (var plugin in new List<IActionableItem>(UnresponsivePlugins))
            {
                taskList.Add(plugin.PrimaryAction(CancelClose));
            }

            // Completes when every PrimaryAction task has; the shutdown outcome itself is reported
            // separately through Task.
            return System.Threading.Tasks.Task.WhenAll(taskList);
        }

        private Task ForceClose(IList<IActionableItem> pluginCells)
        {
            Log.Debug("Sending Force Close to plugins.");
            var items = new List<IActionableItem>(pluginCells);
            // Copies the list, then runs SecondaryAction on all items in parallel on a thread-pool
            // thread. A plugin that throws surfaces as an AggregateException to the awaiting
            // caller.
            return System.Threading.Tasks.Task.Run(() => Parallel.ForEach(items, plugin => plugin.SecondaryAction(CancelClose)));
        }

        private void HandlePluginReadyForShutdown(object sender, ShutdownObjectEventArgs e)
        {
            var shutdownObject = e.ShutdownObject;
            {
                if (shutdownObject == null)
                {
                    Log.Warn("Shutdown object is not valid.");
                    return;
                }

                Log.Debug("Plugin: " + (shutdownObject.Name ?? "-No name-") + " ready for close.");

                // Removing the last entry raises CollectionChanged with a count of zero, which
                // completes the shutdown successfully.
                UnresponsivePlugins?.Remove(shutdownObject);
            }
        }

        /// <summary>
        /// Runs on every change but acts only when the list is empty. It stops the timer so no
        /// unresponsive dialog appears, then finishes with success.
        /// </summary>
        private async void UnresponsivePlugins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Log.Debug($"Count: {UnresponsivePlugins.Count}.");
            if (UnresponsivePlugins.Count > 0)
            {
                return;
            }
            _shutdownTimerSubscription.Dispose();

            Log.Debug("All plugins shut down for this object.");
            await ExecuteShutdownAction(true);
        }

        /// <summary>
        /// The list-empty path, the timer and the Cancel button can all reach this, possibly at the
        /// same moment; the lock lets only the first caller set _executed and proceed, and later
        /// calls return at once.
        /// </summary>
        internal async Task ExecuteShutdownAction(bool success)
        {
            lock (_executedLock)
            {
                if (_executed)
                {
                    return;
                }
                _executed = true;
            }
            // Invoke action on the UI thread
            if (ShutdownAction != null)
            {
               // With no ShutdownAction nothing runs and Task is left incomplete.
               try
                {
                    // Runs on the UI thread at Normal priority; the result is set after the action
                    // returns, so code awaiting Task sees the action finished.
                    await _dispatcher.InvokeAsync(() =>
                    {
                        ShutdownAction(success);
                        _processingTask.TrySetResult(success);
                    }, DispatcherPriority.Normal);
                }
                catch (Exception ex)
                {
                    // A throwing ShutdownAction or a failed dispatch completes Task with false
                    // instead of faulting it.
                    Log.WarnException(ex);
                    _processingTask.TrySetResult(false);
                }
                

            }
        }

        private void ShutdownTimerElapsed()
        {
            Log.Debug("Timer expired.");

            if (UnresponsivePlugins.Count > 0)
            {
                // Force Shutdown: plugins that then report ready leave the list, and once it is
                // empty the normal success path runs.
                var okButton = new DialogButtonModel("Force Shutdown",
                    new RelayCommand(async () => 
                    {
                        try
                        {
                            await ForceClose(UnresponsivePlugins);
                        }
                        catch (Exception ex)
                        {
                            Log.DebugException(ex);
                        }
                    }));

                // Cancel: resets each remaining plugin, logging errors one by one so a failure
                // does not skip the rest, then completes with false.
                var cancelButton = new DialogButtonModel("Cancel",
                    new RelayCommand(async () =>
                    {
                        // Dialog Cancel
                        foreach (var item in UnresponsivePlugins)
                        {
                            try
                            {
                                item.ResetState();
                            }
                            catch (Exception ex)
                            {
                                Log.DebugException(ex);
                            }
                        }

                        try
                        {
                            await ExecuteShutdownAction(false);
                        }
                        catch (Exception ex)
                        {
                            Log.DebugException(ex);
                        }
                    }));

                ShowDialogBox(okButton, cancelButton);
            }
            else
            {
                // Reached when the list is already empty, for example when Plugins was empty from
                // the start and no CollectionChanged ever fired. Not awaited;
                // ExecuteShutdownAction catches dispatch failures itself.
                ExecuteShutdownAction(true);
            }
        }

        private void ShowDialogBox(DialogButtonModel button1, DialogButtonModel button2)
        {
            // Passes the UnresponsivePlugins collection itself, not a copy.
            ShowConfirmationDialog(new ActionableItemDialogViewModel(PhoenixStrings.PluginsUnresponsiveDlgText,
                UnresponsivePlugins, null, new[] { button1, button2 }));
        }

        private void ShowConfirmationDialog(ActionableItemDialogViewModel viewModel)
        {
            // The dialog is a window, so it is built and shown on the UI thread, and Topmost keeps
            // it above other windows.
            _dispatcher.Dispatch(() =>
            {
                _dlg = new ActionableItemDialog(viewModel) {Topmost = true};
                _modalDialogService.ShowModalDialog(_dlg);
            });
        }


        #region ISwappable

        /// <summary>
        /// Always false, and OnSwapped does nothing.
        /// </summary>
        public virtual bool CanSwap
        {
            get { return false; }
        }

        public void OnSwapped()
        {
        }

        #endregion ISwappable

        /// <summary>
        /// CancelClose is left out of equality and of the hash, and a null ShutdownAction
        /// or ObjectToShutdown on either side throws here.
        /// </summary>
        public virtual bool Equals(ShutdownTask other)
        {
            bool result = ObjectToShutdown.Equals(other.ObjectToShutdown);
            // Actions compare by method only, so two delegates for the same method on different
            // target instances count as equal.
            bool action = ShutdownAction.Method == other.ShutdownAction.Method;
            // SwapObject is compared by reference.
            bool swaopObj = SwapObject == other.SwapObject;

            return result && action && swaopObj;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ShutdownTask);
        }

        public override int GetHashCode()
        {
            // The fields mirror Equals so equal tasks hash alike, and a null SwapObject adds
            // nothing; the arithmetic wraps silently on overflow in the default unchecked context.
            int hash = 13;
            hash = (hash * 23) + ObjectToShutdown.GetHashCode();
            hash = (hash * 23) + ShutdownAction.Method.GetHashCode();
            if (SwapObject != null)
            {
                hash = (hash * 23) + SwapObject.GetHashCode();
            }

            return hash;
        }

        public void Dispose()
        {
            // Stops a pending timer so no dialog can appear after disposal.
            _shutdownTimerSubscription.Dispose();

            Messenger.Default.Unregister(this);
        }
    }
}
