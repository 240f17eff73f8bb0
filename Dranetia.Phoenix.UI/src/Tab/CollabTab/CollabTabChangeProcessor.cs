/*
 * Applies tab edits received from other instances of the same collaborative tab to this tab's view
 * model. Messages arrive through the messenger only while the tab definition is collaborative.
 * Each message is filtered and stored as the latest, then processed one at a time behind a gate;
 * older messages still waiting are dropped in favour of the newest. Processing turns the
 * difference between the current definition and the received one into orders, runs them on the
 * dispatcher and then marks the tab saved. Toggling the collaborative flag and unloading both call
 * Cancel on the gate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.ControlOrder;

namespace Dranetia.Phoenix.UI.Tab.CollabTab
{
    public class CollabTabChangeProcessor : IDisposable
    {
        private readonly TabViewModel _tabViewModel;
        private readonly CollabTabOrderFactory _collabTabOrderFactory;
        private readonly ICollabTabManager _collabTabManager;
        private readonly IMessenger _messenger;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Set by Dispose and checked by queued and running handlers, so they return without
        /// touching the tab after disposal.
        /// </summary>
        private bool _isDisposed;

        // queueing and locking
        private IDisposable _collabTabRegistration = Disposable.Empty;
        private readonly CancellationGate _processChangeLock = new CancellationGate(true);
        private readonly object _latestCollabTabChangedMessageLock = new object();
        private int _queueCounter;
        private int _lastProcessedPositionInQueue;
        /// <summary>
        /// Newest accepted message. A processing task only proceeds while its own message is still
        /// this one. For example, if messages A and then B wait behind the gate, A wakes, sees B
        /// stored and returns, and B then runs.
        /// </summary>
        private CollabTabChangedMessage _latestCollabTabChangedMessage;

        public CollabTabChangeProcessor(TabViewModel tabViewModel, ICollabTabManager collabTabManager, IMessenger messenger, IPluginFactory pluginFactory, IDispatcher dispatcher)
        {
            _tabViewModel = tabViewModel ?? throw new ArgumentNullException(nameof(tabViewModel));
            _messenger = messenger;
            _dispatcher = dispatcher;
            _collabTabManager = collabTabManager;
            _collabTabOrderFactory = new CollabTabOrderFactory(pluginFactory);
        }

        public void OnTabDefinitionChanged(ITabDefinitionModel oldDefinition, ITabDefinitionModel newDefinition)
        {
            if (oldDefinition != null)
            {
                oldDefinition.IsCollaborativeChanged -= TabDefinition_IsCollaborativeChanged;
            }

            if (newDefinition != null)
            {
                // Removing first keeps a single handler when the same definition is passed again.
                // The current flag is applied at once because no change event fires for the value
                // it already has.
                newDefinition.IsCollaborativeChanged -= TabDefinition_IsCollaborativeChanged;
                newDefinition.IsCollaborativeChanged += TabDefinition_IsCollaborativeChanged;

                HandleTabIsCollaborativeChanged(newDefinition.IsCollaborative);
            }
        }

        /// <summary>
        /// True only while orders are built and executed; a finally block resets it after failure
        /// or cancellation.
        /// </summary>
        public bool IsProcessing { get; set; }

        public void Dispose()
        {
            // The flag is set before teardown so handlers already running return early.
            _isDisposed = true;
            _processChangeLock.Dispose();

            _collabTabRegistration.Dispose();
            _tabViewModel.TabDefinition.IsCollaborativeChanged -= TabDefinition_IsCollaborativeChanged;
        }

        private void TabDefinition_IsCollaborativeChanged(object sender, Common.Events.EventArgs<bool> args)
        {
            HandleTabIsCollaborativeChanged(args.Parameter);
        }

        private void HandleTabIsCollaborativeChanged(bool isCollaborative)
        {
            // The previous registration and messenger subscription are torn down first, so each
            // toggle leaves at most one of each.
            _collabTabRegistration.Dispose();
            _messenger.Unregister<CollabTabChangedMessage>(this, ReceiveCollabTabChanged);

            // ensure we're ready to accept any incoming changes (passing changes from another instance of this tab id to this instance)
            _processChangeLock.Cancel();

            if (isCollaborative)
            {
                _collabTabRegistration = _collabTabManager.Register(_tabViewModel);
                _messenger.Register<CollabTabChangedMessage>(this, ReceiveCollabTabChanged);
            }
        }

        private void ReceiveCollabTabChanged(CollabTabChangedMessage msg)
        {
            if (_isDisposed)
            {
                return;
            }

            var originatorTabId = msg.OriginatorTabId;

            // Ignores echoes of updates this instance published itself, because the manager stamps
            // the publishing instance as originator. Also ignores updates for a different tab.
            if (originatorTabId == _tabViewModel.TabDefinition.TabInstanceId || msg.NewTab.TabID != _tabViewModel.TabDefinition.TabID)
            {
                return;
            }

            // The message is stored under the lock before processing is queued, so the newest
            // message wins the check in ProcessCollabTabChangedMessageAsync.
            lock (_latestCollabTabChangedMessageLock)
            {
                _latestCollabTabChangedMessage = msg;
            }

#pragma warning disable 4014
            // Fire-and-forget: the receiver does not wait for the change to be applied.
            ProcessCollabTabChangedMessageAsync(msg).RunAsync();
#pragma warning restore 4014
        }

        private async Task ProcessCollabTabChangedMessageAsync(CollabTabChangedMessage msg)
        {
            TabDefinitionModel newTab = msg.NewTab;

            var positionInQueue = Interlocked.Increment(ref _queueCounter);

            // Waits up to three seconds for the gate. The returned token is passed on so that
            // cancellation can stop the orders loop.
            var cancelToken = await _processChangeLock.WaitForGateToOpen(TimeSpan.FromSeconds(3));
            try
            {
                if (_isDisposed)
                {
                    return;
                }

                lock (_latestCollabTabChangedMessageLock)
                {
                    if (msg != _latestCollabTabChangedMessage)
                    {
                        // newer message already queued, drop this one
                        return;
                    }
                    // Clearing marks the stored message as taken; the next received message sets
                    // it again.
                    _latestCollabTabChangedMessage = null;
                }

                Log.Debug($"{_tabViewModel.TabDefinition.TabInstanceId} processing msg from {msg.OriginatorTabId}.");

                await ProcessTabChangeOrdersAsync(newTab, cancelToken);
            }
            catch (OperationCanceledException)
            {
                // Cancelled by waiting further and changes will be found in the next message received?
            }
            catch (Exception exc)
            {
                Log.WarnException(exc);
            }
            finally
            {
                _lastProcessedPositionInQueue = positionInQueue;
                // Reopened in finally, so a dropped, failed or cancelled message still lets the
                // next queued one through.
                _processChangeLock.OpenGate();
            }
        }

        private async Task ProcessTabChangeOrdersAsync(TabDefinitionModel newTab, CancellationToken cancelToken)
        {
            IsProcessing = true;

            try
            {
                List<TabControlOrder> orders;
                try
                {
                    // Orders come from comparing the current definition with the received one,
                    // given the current cell count. A build failure skips the whole message.
                    orders = _collabTabOrderFactory.BuildOrders(_tabViewModel.TabDefinition, newTab, _tabViewModel.CellViewModels.Count);
                }
                catch (Exception ex)
                {
                    Log.DebugException("Exception occurred while building collabtab orders.", ex);
                    return;
                }

                var allTasks = new List<Task>();

                Log.Debug($"Received {orders.Count} CollabTab orders.");

                foreach (var order in orders)
                {
                    Log.Debug($"    {order}");
                    // Cancellation is checked before each dispatch. Orders already dispatched keep
                    // running, later ones are skipped, and OnSaved is not reached.
                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    try
                    {
                        // put the work on the dispatcher because it seems like a lot of orders are voodoo
                        allTasks.Add(_dispatcher.Dispatch(() => order.Execute(_tabViewModel)));
                    }
                    catch (Exception e)
                    {
                        Log.DebugException($"CollabTab order {order} failed.", e);
                    }
                }

                // Any OperationCanceledException raised here is swallowed in
                // ProcessCollabTabChangedMessageAsync.
                await Task.WhenAll(allTasks).AllowCancelToInterrupt(cancelToken);

                // This counts every task that did not run to completion, so faulted or cancelled
                // tasks are included along with timeouts.
                var timeOutTasks = allTasks.Where(t => t.Status != TaskStatus.RanToCompletion).ToList();
                if (timeOutTasks.Count > 0)
                {
                    Log.Debug($"{timeOutTasks.Count} CollabTab tasks timed out.");
                }

                //We are done with processing so dirty Tab as no real user intervened - and we get rid of "Save before close dialog"
                _tabViewModel.OnSaved();
            }
            finally
            {
                IsProcessing = false;
            }
        }

        internal void OnUnload()
        {
            // Calls Cancel on the same gate that is cancelled when the collaborative flag changes.
            _processChangeLock.Cancel();
        }
    }
}
