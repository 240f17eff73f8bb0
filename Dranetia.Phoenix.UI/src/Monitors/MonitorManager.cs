/*
 * Keeps an observable list of monitor models in step with the repository and passes changes that
 * affect this workstation's own monitors on to the local monitor service. LoadAsync clears the
 * list and fills it page by page from a repository refresh. The Handle methods re-read single
 * monitors and replace their entries, removing by id before adding again. Every change to the list
 * is made under the collection's SynchronizeRoot lock. Tab changes passed to NotifyTabChanged
 * reach the local service only once Register has subscribed; they are then observed on a named
 * scheduler and throttled to 250 ms. A refresh message from the messenger triggers a repository
 * refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces.Monitor;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Core;
using Dranetia.Phoenix.Shared.MonitorWalls;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Monitors
{
    public class MonitorManager : SeManagerBase, IMonitorManager
    {
        private readonly ISecurityManager _securityManager;
        private readonly IRemoteMonitorService _remoteMonitorService;
        private readonly ILocalMonitorService _localMonitorService;
        private readonly ISubject<TabViewModel> _tabChangedSubject;
        private readonly IScheduler _scheduler;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Writes happen only inside lock(SynchronizeRoot); FindMonitorModelById reads it without
        /// taking the lock.
        /// </summary>
        private readonly SynchronizedObservableCollection<MonitorModel> _monitors;
        /// <summary>
        /// Starts as Disposable.Empty so that CancelLoad can dispose it before any load has run;
        /// each LoadAsync replaces it.
        /// </summary>
        private IDisposable _loadingSubscription = Disposable.Empty;

        public MonitorManager(ISecurityManager securityManager, IRemoteMonitorService remoteMonitorService, ILocalMonitorService localMonitorService,
            ISchedulerFactory schedulerFactory, IWorkspaceManager workspaceManager, IMessenger messenger, ILoginManager loginManager) : base(securityManager, messenger)
        {
            _securityManager = securityManager;

            _remoteMonitorService = remoteMonitorService;
            _localMonitorService = localMonitorService;

            _scheduler = schedulerFactory.GetEventLoopScheduler(nameof(MonitorManager));
            _tabChangedSubject = new Subject<TabViewModel>();

            _monitors = new SynchronizedObservableCollection<MonitorModel>();

            _workspaceManager = workspaceManager;
            _loginManager = loginManager;

            // Registered against this instance, so a MonitorRefreshMessage sent through the
            // messenger starts MonitorRefreshMessageReceived.
            Messenger.Register<MonitorRefreshMessage>(this, MonitorRefreshMessageReceived);
        }

        public ObservableCollection<MonitorModel> Monitors => _monitors;

        public IRemoteMonitorService RemoteMonitorService => _remoteMonitorService;

        public ILocalMonitorService LocalMonitorService => _localMonitorService;

        public async Task HandleAddMonitorAsync(string systemId, string monitorId, string monitorName)
        {
            // The monitor is read back from the repository by system and id; if the repository
            // returns null, the list is left unchanged.
            var newMonitor = await Repository.Monitors.GetMonitorByIdAsync(systemId, monitorId);
            if (newMonitor is not null)
            {
                UpdateCollection(newMonitor);
            }
        }

        public async Task HandleModifyMonitorAsync(string systemId, string monitorId, int? oldMonitorNumber, int? newMonitorNumber, string monitorName, string cellLayout, bool maximizedCellChanged, int? maximizedCell)
        {
            var newMonitor = await Repository.Monitors.GetMonitorByIdAsync(systemId, monitorId);
            if (newMonitor is not null)
            {
                UpdateCollection(newMonitor);

                //Also notifying local monitor service of changes
                try
                {
                    // Only a monitor whose DeviceId matches this workstation's id is forwarded; a
                    // null DeviceId skips forwarding, but the list update above has already been
                    // made.
                    if (newMonitor.DeviceId != null && newMonitor.DeviceId.Equals(_loginManager.GetWorkstationId()))
                    {
                        LayoutType? layoutType = null;
                        // An empty or null cellLayout passes a null layout type; any other value
                        // is converted with ToLayoutType.
                        layoutType = !string.IsNullOrEmpty(cellLayout) ? cellLayout.ToLayoutType() : null;
                        // When newMonitorNumber is null, the monitor's current number is used
                        // instead: for example, null with Number 7 sends 7.
                        await _localMonitorService.HandleModifyMonitorAsync(oldMonitorNumber, newMonitorNumber ?? newMonitor.Number, monitorName, layoutType, maximizedCellChanged,
                            maximizedCell);
                    }
                }
                catch (Exception ex)
                {
                    // Failures while forwarding are only logged at debug level and are not passed
                    // to the caller.
                    Log.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// Runs synchronously and removes every entry whose Id matches monitorId; if nothing
        /// matches, the list stays the same.
        /// </summary>
        public void HandleRemoveMonitorAsync(string systemId, string monitorId)
        {
            lock (_monitors.SynchronizeRoot)
            {
                Monitors.RemoveAll(m => string.Equals(m.Id, monitorId));
            }
        }

        /// <summary>
        /// Handles cell change events and checks if this change effects the local monitor. If the update is effecting this workstation's local monitor,
        /// this call is dispatched to the local monitor manager.
        /// </summary>
        /// <param name="monitorCellModifiedModel">the cell changes</param>
        public async Task HandleModifyCellAsync(MonitorCellModifiedModel monitorCellModifiedModel)
        {
            try
            {
                // Loads all monitors and picks the first one whose Id matches the model's
                // MonitorId.
                var monitors = await Repository.Monitors.GetAll();
                var monitor = monitors.FirstOrDefault(m => m.Id == monitorCellModifiedModel.MonitorId);

                // Check if the monitor exists
                if (monitor == null)
                {
                    Log.Info("Monitor with ID " + monitorCellModifiedModel.MonitorId + " not found.");
                    return;
                }

                // Monitors on other workstations are neither refreshed in the list nor forwarded.
                if (monitor.DeviceId != null && monitor.DeviceId.Equals(_loginManager.GetWorkstationId()))
                {
                    UpdateCollection(monitor);

                    var number = monitor.Number;

                    // Forward monitorCellModifiedModel to local monitor service
                    await LocalMonitorService.HandleModifyCellAsync(number, monitorCellModifiedModel);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error handling monitor cell change.", ex);
            }
        }

        /// <summary>
        /// The caller must keep the returned subscription and dispose it to stop publishing. A
        /// Subject does not buffer, so any NotifyTabChanged call made before Register is lost.
        /// Throttle publishes a tab only after 250 ms with no newer one: for example, three
        /// switches 100 ms apart publish only the third, 250 ms after it.
        /// </summary>
        public IDisposable Register()
        {
            // throttling here is important because we need to limit the number of openLayout messages being
            // sent to the local monitor service, and these can come quite rapidly when switching documents
            return _tabChangedSubject.ObserveOn(_scheduler).Throttle(TimeSpan.FromMilliseconds(250)).Subscribe(PublishUpdate);
        }

        public void NotifyTabChanged(TabViewModel tabViewModel)
        {
            // we don't care about tabs with no layout
            if (tabViewModel?.CurrentLayout is null || _workspaceManager.IsWorkspaceLoading)
                return;

            // Tabs without a current layout, and any tab change made while a workspace is loading,
            // never reach the subject.
            _tabChangedSubject.OnNext(tabViewModel);
        }

        private void PublishUpdate(TabViewModel tabViewModel)
        {
            if (_securityManager is null)
                return;

            _localMonitorService.PublishSerMonitorLayoutUpdate(tabViewModel);
        }

        /// <summary>
        /// The previous page subscription is cancelled and the list cleared inside the same lock as
        /// the new subscription. Because the lock is re-entrant, pages delivered on this thread
        /// during Subscribe can still be added, while pages from other threads wait until the clear
        /// is finished.
        /// </summary>
        public async Task LoadAsync()
        {
            ObservableResult<ISerMonitor> monitorResult;
            lock (_monitors.SynchronizeRoot)
            {
                CancelLoad();
                Monitors.Clear();

                monitorResult = Repository.Monitors.Refresh();

                _loadingSubscription = monitorResult.Observable.Subscribe((page) =>
                {
                    lock (_monitors.SynchronizeRoot)
                    {
                        foreach (var monitor in page.Data.Select(MapSerMonitor))
                        {
                            Monitors.Add(monitor);
                        }
                    }
                });
            }

            // Waits for the refresh to complete before the extra wait and the validation below.
            await monitorResult;

            // there's a workaround problem with signalR where the subscription fires
            // onComplete before all records are loaded. this wait is to work around that.
            await TaskUtils.WaitOnCondition(1000, 100, () => Repository.Monitors.Resources == Enumerable.Empty<ISerMonitor>());

            // The validation result is only logged; LoadAsync finishes normally either way.
            await ValidateLocalConfiguration();
        }

        public void CancelLoad()
        {
            // Disposing stops further pages from being added; monitors already added stay in the
            // list.
            _loadingSubscription.Dispose();
        }

        /// <summary>
        /// Messenger handlers return void, so every exception is caught and logged here instead of
        /// leaving the async void method.
        /// </summary>
        private async void MonitorRefreshMessageReceived(MonitorRefreshMessage message)
        {
            try
            {
                await Repository.Monitors.Refresh();
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        private async Task ValidateLocalConfiguration()
        {
            if (await _localMonitorService.ValidateLocalMonitorConfiguration())
            {
                Log.Info("Local configuration successfully validated.");
            }
            else
            {
                Log.Warn("Local configuration invalid.");
            }
        }

        /// <summary>
        /// Removes and adds the specified monitor.
        /// </summary>
        /// <param name="newMonitor">monitor to update.</param>
        private void UpdateCollection(ISerMonitor newMonitor)
        {
            if (newMonitor is null)
                return;

            lock (_monitors.SynchronizeRoot)
            {

                Trace.WriteLine("Removing monitor " + newMonitor.Id + ".");

                // remove item
                Monitors.RemoveAll(m => string.Equals(m.Id, newMonitor.Id));

                Trace.WriteLine("Adding new monitor " + newMonitor.Id + ".");

                Monitors.Add(MapSerMonitor(newMonitor));
            }

        }

        private MonitorModel MapSerMonitor(ISerMonitor arg)
        {
            return arg.ToMonitorModel();
        }

        /// <summary>
        /// Clears the list under the lock and completes at once; the loading subscription is left
        /// untouched.
        /// </summary>
        public Task UnloadAsync()
        {
            lock (_monitors.SynchronizeRoot)
            {
                Monitors.Clear();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the first model with a matching Id, or null if there is none.
        /// </summary>
        public MonitorModel FindMonitorModelById(string monitorId)
        {
            return _monitors.FirstOrDefault(monitor => monitor.Id.Equals(monitorId));
        }
    }
}
