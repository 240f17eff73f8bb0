/*
 * Keeps this workstation's monitor records in the repository in step with the tab windows on its
 * screens, and applies incoming monitor and cell changes to those windows. Outbound, the three
 * registered messages and PublishSerMonitorLayoutUpdate signal a SignalThread that runs
 * UpdateSerMonitorsToMatchReality, which copies each monitor's layout, maximized cell and per-cell
 * source, time, speed and crop into the repository monitors. Inbound, HandleModifyCellAsync passes
 * through an AsyncGate that is shared with the mode component, finds or creates the monitor's tab,
 * then loads or disconnects video, seeks, changes speed and applies PTZ. HandleModifyMonitorAsync
 * renumbers or renames the local MonitorConfig and hands the layout to the mode component. The
 * _loadingWindow flag stops layout messages from starting a sync while a window is being opened
 * for an incoming change.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Messages;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using NodaTime;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using Logging = Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Monitors
{
    public class LocalMonitorService : ILocalMonitorService, IDisposable
    {
        /// <summary>
        /// Runs UpdateSerMonitorsToMatchReality when signalled; every outbound path in this class
        /// reaches the repository only through this thread.
        /// </summary>
        private readonly SignalThread _monitorSyncThread;
        private readonly ILoginManager _loginManager;
        private readonly Shared.Util.ISecurityManager _securityManager;
        private readonly ISerRepository _repository;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ILogger _logger;
        private readonly IMonitorConfigRepository _monitorConfigRepo;
        /// <summary>
        /// Shared with the mode component through Initialize. HandleModifyCellAsync waits on it
        /// before touching a tab and reopens it in a finally block, so cell modifications pass
        /// through it one at a time.
        /// </summary>
        private readonly AsyncGate _gate = new AsyncGate(true);
        private readonly IDispatcher _dispatcher;
        private readonly ILocalMonitorServiceComponent _modeComponent;
        /// <summary>
        /// Set just before a window is created in HandleModifyCellAsync and cleared in that
        /// method's outer finally. ReceiveUpdateMonitorsMessage skips the sync while it is set, so
        /// the new window's layout messages don't trigger a sync in the middle of the incoming
        /// change.
        /// </summary>
        private bool _loadingWindow;
        /// <summary>
        /// Maximum wait on the gate, both here and in the mode component, which receives the same
        /// value.
        /// </summary>
        private static readonly TimeSpan LOCK_TIMEOUT = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Stores dependencies, starts the sync thread, initializes the mode component with the
        /// shared gate and timeout, and registers three messenger handlers that Dispose later
        /// unregisters.
        /// </summary>
        public LocalMonitorService(ILoginManager loginManager,
            IWorkspaceManager workspaceManager, Shared.Util.ISecurityManager securityManager,
            ILogger logger, IMonitorConfigRepository monitorConfigRepo,
            IDispatcher dispatcher, ILocalMonitorServiceComponent modeComponent)
        {
            _loginManager = loginManager;
            _workspaceManager = workspaceManager;
            _securityManager = securityManager;
            // The repository comes from the security manager, so local-monitor lookups, creating
            // windows and the sync pass all read the same monitor collection.
            _repository = securityManager.Repository;
            _logger = logger;
            _monitorConfigRepo = monitorConfigRepo;
            _dispatcher = dispatcher;
            _modeComponent = modeComponent;
            // The thread is started before the messenger registrations, so a message that arrives
            // straight away already has a running thread to signal.
            _monitorSyncThread = new SignalThread(UpdateSerMonitorsToMatchReality);
            _monitorSyncThread.Start();
            // Initialize is skipped when no component is supplied.
            _modeComponent?.Initialize(_gate, LOCK_TIMEOUT);
            Messenger.Default.Register<UpdateMonitorsLayoutMessage>(this,
                ReceiveUpdateMonitorsMessage);
            Messenger.Default.Register<UpdateMonitorCellMessage>(this,
                ReceiveUpdateMonitorCellMessage);
            Messenger.Default.Register<UpdateMonitorMaximizedCellMessage>(this,
                ReceiveUpdateMonitorMaximizedCellMessage);
        }

        /// <summary>
        /// Gets the local monitor ids as a list.
        /// </summary>
        public Task<List<string>> GetMonitorIdsAsync()
        {
            // The work is synchronous and wrapped in a completed task. GetLocalMonitors never
            // yields null, so with no local monitors the result is an empty list.
            return Task.FromResult(GetLocalMonitors()?.Select(m => m.Id)?.ToList());
        }

        private IEnumerable<ISerMonitor> GetLocalMonitors()
        {
            // A monitor counts as local when its DeviceId equals this workstation's id. Any null
            // link in the repository chain yields an empty sequence. The Where is lazy, so each
            // enumeration reads the repository again.
            string localId = _loginManager?.GetWorkstationId();
            return _repository?.Monitors?.Resources?.Where(m => m?.DeviceId == localId)
                ?? Enumerable.Empty<ISerMonitor>();
        }

        /// <summary>
        /// Signal we are to update the monitor to reflect the current state.
        /// </summary>
        public void PublishSerMonitorLayoutUpdate(TabViewModelBase tabViewModelBase)
        {
            // Only tabs that support cells trigger a sync. The tab itself is not passed on,
            // because the sync pass rereads every monitor.
            if (_securityManager == null || tabViewModelBase == null ||
                !tabViewModelBase.Capabilities.Cells.IsSupported)
            {
                return;
            }
            _monitorSyncThread.Signal();
        }

        /// <summary>
        /// Applies the stored layout of each local monitor.
        /// </summary>
        /// <returns>false if we believe we are not a monitor or there is problem with the current
        /// layout</returns>
        public async Task<bool> ValidateLocalMonitorConfiguration()
        {
            // Callers get false when this workstation has no local monitors at all.
            IEnumerable<ISerMonitor> serMonitors = GetLocalMonitors();
            if (!serMonitors.Any())
            {
                Trace.WriteLine("We have no local monitors");
                return false;
            }

            // One task per numbered monitor, each pushing the stored layout and maximized cell
            // with maximizedCellChanged set to true. Monitors without a number are skipped, so if
            // every monitor is unnumbered the list is empty and the method returns true.
            IList<Task<bool>> tasks = new List<Task<bool>>();

            foreach (ISerMonitor serMonitor in serMonitors)
            {
                if (serMonitor.Number == null)
                    continue;
                Task<bool> task = _modeComponent.UpdateMonitorInternalAsync(serMonitor.Number.Value,
                    serMonitor.Layout.ToLayoutType(), true, serMonitor.MaximizedCell);
                tasks.Add(task);
            }

            // All monitors are updated concurrently. For example, three monitors with one
            // unnumbered give two tasks, and if either returns false the method returns false.
            await Task.WhenAll(tasks);
            // Every task has completed after WhenAll, so reading Result here does not block.
            return !tasks.Any(t => !t.Result);
        }

        /// <summary>
        /// Method to handle changes to a monitor cell.
        /// </summary>
        /// <param name="monitorNumber">Monitor number of the modified cell</param>
        /// <param name="monitorCellModifiedModel">New information for the modified cell</param>
        /// <param name="forceAcceptance">(Optional) Used to force the modification of the state, bypassing gating</param>
        public async Task HandleModifyCellAsync(int? monitorNumber,
            MonitorCellModifiedModel monitorCellModifiedModel, bool forceAcceptance = false)
        {
            // A null monitor number is dropped before the gate is entered, so there is nothing to
            // reopen.
            if (!ValidMonitorNumber(monitorNumber))
                return;
            try
            {
                Logging.Log.Debug(string.Format("Debug ID={0} Waiting to be processed. {1}",
                    monitorCellModifiedModel.DebugId, monitorCellModifiedModel));
                // The inner try/finally starts only after this wait returns, so only a caller that
                // got through the gate reopens it. An exception from the wait goes to the outer
                // catch and is logged.
                await _gate.WaitForGateToOpen(LOCK_TIMEOUT);
                Logging.Log.Debug(string.Format("Debug ID={0} Started processing. {1}",
                    monitorCellModifiedModel.DebugId, monitorCellModifiedModel));
                try
                {
                    TabViewModelBase tabViewModelBase = GetTabViewModelForMonitorNumber(monitorNumber);
                    // Without an existing window and without a new source there is nothing to
                    // show, so no window is created just to clear a monitor.
                    if (tabViewModelBase == null &&
                        string.IsNullOrEmpty(monitorCellModifiedModel.NewDataSourceId))
                        return;

                    // The mode component can refuse the change; forceAcceptance skips that check.
                    if (!forceAcceptance &&
                        !await _modeComponent.AcceptMonitorCellModification(monitorNumber))
                    {
                        // On refusal the cell's current source is broadcast again so listeners can
                        // revert. The model's Index is 1-based and GetCellByIndex is 0-based,
                        // hence the -1. This message also signals the sync thread, which writes
                        // the actual state back to the repository.
                        if (tabViewModelBase is TabViewModel vxTab)
                        {
                           string id = vxTab.GetCellByIndex(monitorCellModifiedModel.Index - 1)?.CellInfo?.DataSourceID;
                           Messenger.Default.Send(new UpdateMonitorCellMessage(vxTab,
                                monitorCellModifiedModel.Index)
                            {
                                DataSourceId = id
                            });
                        }
                        return;
                    }
                    // Reached only when a new source was given, because of the earlier check. A
                    // window is opened on the monitor's configured area, and _loadingWindow is set
                    // first to suppress syncs.
                    if (tabViewModelBase == null)
                    {
                        {
                            _loadingWindow = true;
                            tabViewModelBase =
                                await CreateWindowOnMonitor(monitorNumber);
                        }
                        if (tabViewModelBase == null)
                        {
                            Logging.Log.Debug(
                                string.Format("Debug ID: {0} Unable to create new TabWindow for modify cell event",
                                    monitorCellModifiedModel.DebugId));
                            return;
                        }
                    }
                    // Only TabViewModel tabs are changed; other tab kinds stop here and the gate
                    // still reopens.
                    if (tabViewModelBase is TabViewModel tabViewModel)
                    {
                        // Waits for the tab to finish loading so its cells exist before they are
                        // looked up by index.
                        await tabViewModel.LoadingTask;
                        CellViewModelBase cellViewModelBase =
                            tabViewModel.GetCellByIndex(monitorCellModifiedModel.Index - 1);
                        if (cellViewModelBase == null)
                        {
                            _logger.Info(
                                string.Format("Debug ID: {0} Could not locate cell. Index = {1}",
                                    monitorCellModifiedModel.DebugId,
                                    monitorCellModifiedModel.Index));
                            return;
                        }
                        // convert times to DateTimeKind.Utc
                        var newTimeDt = monitorCellModifiedModel.NewTime;
                        // Local and Unspecified times are both converted with ToUniversalTime,
                        // which treats Unspecified as local time, because Instant.FromDateTimeUtc
                        // below accepts only UTC values.
                        if (newTimeDt != null)
                        {
                            if (newTimeDt.Value.Kind != DateTimeKind.Utc)
                            {
                                newTimeDt = monitorCellModifiedModel.NewTime.Value.ToUniversalTime();
                            }
                        }

                        // The source branch runs only when the new source differs from the
                        // original and from what the cell already shows. For example, original A,
                        // new B and the cell already showing B falls through to the playback
                        // branch, where only time and speed are applied.
                        if (monitorCellModifiedModel.OriginalDataSourceId !=
                            monitorCellModifiedModel.NewDataSourceId &&
                            monitorCellModifiedModel.NewDataSourceId !=
                            cellViewModelBase.CellInfo?.DataSourceID)
                        {
                            // A non-empty new source loads video; an empty one disconnects the
                            // cell.
                            if (monitorCellModifiedModel.NewDataSourceId.HasValue())
                            {
                                ISerPlaybackState playbackState = null;

                                // When a time is given, playback is built around it with a
                                // 30-minute window on each side. For example, a time of 12:00
                                // gives StartRange 11:30, EndRange 12:30 and
                                // PlaybackScopeInMinutes 60. Speed defaults to 1 when none is
                                // given. Without a time, LoadVideo receives a null state.
                                if (newTimeDt != null)
                                {
                                    playbackState = new SerPlaybackState
                                    {
                                        PlayParameter = new PlayParameter
                                        {
                                            Speed = monitorCellModifiedModel.NewSpeed ?? 1,
                                            Anchor = Instant.FromDateTimeUtc(newTimeDt.Value)
                                        },
                                        Timestamp = newTimeDt.Value,
                                    };

                                    double minutes = 30;
                                    playbackState.StartRange = newTimeDt.Value.AddMinutes(-minutes);
                                    playbackState.EndRange = newTimeDt.Value.AddMinutes(minutes);
                                    playbackState.PlaybackScopeInMinutes = minutes * 2;

                                    playbackState.VcrMode = VcrMode.NEW_PLAYBACK;
                                    playbackState.PlayParameter.Initiated =
                                        Instant.FromDateTimeUtc(DateTime.UtcNow);
                                    playbackState.Speed = playbackState.PlayParameter.Speed;
                                }

                                await tabViewModel.LoadVideo(cellViewModelBase,
                                    monitorCellModifiedModel.NewDataSourceId, true, false,
                                    playbackState, true);
                                // The cell is read again by index after the load. The PTZ step
                                // below does its own lookup by index as well.
                                cellViewModelBase = tabViewModel.GetCellByIndex(monitorCellModifiedModel.Index - 1);
                            }
                            else
                            {
                                await cellViewModelBase.ExecuteDisconnectCommand();
                            }
                        }
                        else if (!cellViewModelBase.CellInfo.IsInSyncGroup &&
                                 cellViewModelBase.PlaybackManager != null)
                        {
                            var playbackState = cellViewModelBase.PlaybackManager.GetPlaybackState();
                            bool wasLiveBefore =
                                (playbackState.VcrMode == VcrMode.LIVE);

                            // Converted to an Instant so it can be compared with the playback
                            // anchor.
                            Instant? newTime = newTimeDt == null
                                ? null
                                : (Instant?) Instant.FromDateTimeUtc(newTimeDt.Value);

                            // A seek happens only when the requested time differs both from the
                            // original and from the current anchor. A null new time means go live,
                            // unless the cell was already live.
                            if (monitorCellModifiedModel.NewTime !=
                                monitorCellModifiedModel.OriginalTime
                                && playbackState.PlayParameter?.Anchor !=
                                newTime)
                            {
                                if (monitorCellModifiedModel.NewTime != null)
                                {
                                    Logging.Log.Info(
                                        string.Format(
                                            "Debug ID={0} Seeking to new time {1}",
                                            monitorCellModifiedModel.DebugId,
                                            monitorCellModifiedModel.NewTime));
                                    await cellViewModelBase.PlaybackManager.Seek(
                                        monitorCellModifiedModel.NewTime.Value, true);
                                }
                                else if (!wasLiveBefore)
                                {
                                    Logging.Log.Info(
                                        string.Format("Debug ID={0} Going live", monitorCellModifiedModel.DebugId));
                                    await cellViewModelBase.PlaybackManager.GoLive(true);
                                    // Marked live so that a requested speed of 1 below does not
                                    // switch the cell into playback.
                                    wasLiveBefore = true;
                                }
                            }

                            // The speed step runs only when a speed was sent and it differs from
                            // the current one. For example, a paused cell asked for speed 2 calls
                            // Play(2), and speed 0 pauses.
                            if (monitorCellModifiedModel.NewSpeed != null &&
                                monitorCellModifiedModel.NewSpeed !=
                                playbackState.Speed)
                            {
                                switch (monitorCellModifiedModel.NewSpeed.Value)
                                {
                                    case 0:
                                        Logging.Log.Info(
                                            string.Format("Debug ID={0} Pausing",
                                                monitorCellModifiedModel.DebugId));
                                        await cellViewModelBase.PlaybackManager.Pause(true);
                                        break;
                                    case 1 when wasLiveBefore:
                                        // Live is always 1x, do not play
                                        break;
                                    default:
                                        Logging.Log.Info(
                                            string.Format("Debug ID={0} Changing speed to {1}",
                                                monitorCellModifiedModel.DebugId,
                                                monitorCellModifiedModel.NewSpeed.Value));
                                        await cellViewModelBase.PlaybackManager.Play(
                                            monitorCellModifiedModel.NewSpeed.Value, true);
                                        break;
                                }
                            }
                        }
                        // PTZ runs after either branch, and after a load or disconnect.
                        await HandleModifyCellPtzChangesAsync(tabViewModel,
                            monitorCellModifiedModel);
                    }
                }
                finally
                {
                    // Runs on every exit from the inner block, including the early returns, so the
                    // gate is always reopened for the next change.
                    Logging.Log.Info(string.Format("Debug ID={0} Finished processing", monitorCellModifiedModel.DebugId));
                    _gate.OpenGate();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the caller's task completes normally.
                _logger.Exception(
                    String.Format("Debug ID={0} Error updating monitor cell.",
                        monitorCellModifiedModel.DebugId),
                    e);
            }
            finally
            {
                // Clears the flag on every exit path, including a refused change or a failed gate
                // wait.
                _loadingWindow = false;
            }
        }

        /// <summary>
        /// Runs only when any original or new crop or position value is present, and passes only
        /// the New values, so nulls are passed when only originals were set. The work is
        /// synchronous and returns a completed task. Its own errors are logged here rather than
        /// reaching the caller.
        /// </summary>
        private Task HandleModifyCellPtzChangesAsync(TabViewModel tabViewModel, MonitorCellModifiedModel monitorCellModifiedModel)
        {
            if (monitorCellModifiedModel.OriginalCropHeight.HasValue ||
                monitorCellModifiedModel.NewCropHeight.HasValue ||
                monitorCellModifiedModel.OriginalCropWidth.HasValue ||
                monitorCellModifiedModel.NewCropWidth.HasValue ||
                monitorCellModifiedModel.OriginalX.HasValue ||
                monitorCellModifiedModel.NewX.HasValue ||
                monitorCellModifiedModel.OriginalY.HasValue ||
                monitorCellModifiedModel.NewY.HasValue ||
                monitorCellModifiedModel.OriginalZ.HasValue ||
                monitorCellModifiedModel.NewZ.HasValue)
            {
                try
                {
                    // Model indexes are 1-based and GetCellByIndex is 0-based; only video cells
                    // can take PTZ changes.
                    if (!((tabViewModel.GetCellByIndex(monitorCellModifiedModel.Index - 1)) is
                        VideoCellViewModelBase vxCell))
                    {
                        _logger.Info("Unable to locate video cell.");
                        return Task.CompletedTask;
                    }

                    vxCell.HandlePtzChanges(monitorCellModifiedModel.NewX,
                        monitorCellModifiedModel.NewY, monitorCellModifiedModel.NewZ,
                        monitorCellModifiedModel.NewCropWidth,
                        monitorCellModifiedModel.NewCropHeight);
                }
                catch (Exception e)
                {
                    _logger.Exception(
                        "Error updating monitor cell crop properties.", e);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only null is rejected; any integer, including zero or negative values, passes.
        /// </summary>
        private bool ValidMonitorNumber(int? monitorNumber)
        {
            return monitorNumber != null;
        }

        /// <summary>
        /// Opens a tab window tagged with the LOCAL_MONITOR_SERVICE trigger and returns the
        /// selected tab of its TabWindowViewModel. It returns null when the workspace manager does
        /// not return a Window.
        /// </summary>
        private TabViewModelBase CreateWindowAtPlace(ISerTab serTab, Rect placementRect)
        {
            TabViewModelBase vm = null;
            if (_workspaceManager.OpenNewTabWindow(serTab, placementRect, true, LaunchContentSourceTriggerType.LOCAL_MONITOR_SERVICE) is Window window)
            {
                vm = (window.DataContext as TabWindowViewModel).TabCVM
                    ?.SelectedTabViewModel;
            }
            return vm;
        }

        /// <summary>
        /// The monitor is looked up by number in the repository first, then in the local monitors.
        /// Its layout is matched against the predefined layout definitions, and the window is
        /// placed at the configured area, which is a zero rect if no config matches.
        /// </summary>
        private async Task<TabViewModelBase> CreateWindowOnMonitor(int? monitorNumber)
        {
            TabViewModelBase tabViewModel = null;
            if (monitorNumber == null)
            {
                return null;
            }

            ISerMonitor monitor =
                (await _repository.Monitors.GetMonitorsAsync(monitorNumber.Value))?.FirstOrDefault() ??
                GetLocalMonitors().FirstOrDefault(m => m.Number == monitorNumber);

            if (monitor == null)
            {
                Dranetia.Phoenix.Common.Logging.Log.Warn(
                    $"Error locating monitor with monitor number {monitorNumber}.");
                return null;
            }

            CellLayout cellLayout = monitor.Layout;
            TabDefinitionModel layout = _workspaceManager.PredefinedLayoutDefinitions.FirstOrDefault(
                ld => ld.LayoutID.ToCellLayout() == cellLayout);
            ISerTab serTab = layout.Tab;

            MonitorConfig monitorConfig = _monitorConfigRepo.MonitorConfigCollection.FirstOrDefault(mc => mc.MonitorNumber == monitorNumber);
            Rect rect = GetRectForMonitor(monitorConfig);

            // The window is created through the dispatcher. tabViewModel is read right after
            // Dispatch returns, so the result depends on Dispatch having run the action by then.
            _dispatcher.Dispatch(() => { tabViewModel = CreateWindowAtPlace(serTab, rect); });

            return tabViewModel;
        }

        /// <summary>
        /// Method to handle changes to a monitor.
        /// </summary>
        /// <param name="oldMonitorNumber">The monitor number prior to any changes.</param>
        /// <param name="newMonitorNumber">The new monitor number to handle.</param>
        /// <param name="monitorName">The new name for a monitor.</param>
        /// <param name="cellLayout">New cell layout for the monitor.</param>
        /// <param name="maximizedCellChanged">Did maximizedCell change</param>
        /// <param name="maximizedCell">New maximized cell change for the monitor.</param>
        public async Task HandleModifyMonitorAsync(int? oldMonitorNumber, int? newMonitorNumber, string monitorName,
            LayoutType? cellLayout, bool maximizedCellChanged, int? maximizedCell)
        {
            // The log shows the maximized cell only when the flag says it changed; otherwise it
            // shows "no change".
            string maxCell = maximizedCellChanged ? maximizedCell?.ToString() : "no change";
            Trace.WriteLine($"monitor number: {oldMonitorNumber}->{newMonitorNumber} name: {monitorName} layout: {cellLayout} maximizedCell:{maxCell}");
            MonitorConfig monitorConfig = null;

            // With an old number, the config found under it is renumbered to the new number. For
            // example, old 3 and new 5 turn config 3 into 5, and the update below then uses 5.
            // Without an old number, the config is found by the new number.
            if (oldMonitorNumber!=null)
            {
                monitorConfig = GetMonitorConfigForMonitorNumber(oldMonitorNumber.Value);

                if (monitorConfig != null)
                {
                    monitorConfig.MonitorNumber = newMonitorNumber.Value;
                }
            }
            else
            {
                monitorConfig = GetMonitorConfigForMonitorNumber(newMonitorNumber);
            }

            // A change for a monitor with no local config is ignored.
            if (monitorConfig == null)
                return;

            // A null name leaves the device name unchanged.
            if (monitorName != null)
                monitorConfig.Monitor.DeviceName = monitorName;
            await _modeComponent.UpdateMonitorInternalAsync(monitorConfig.MonitorNumber.Value, cellLayout,
                    maximizedCellChanged, maximizedCell);
        }

        /// <summary>
        /// This and the next three lookups are delegated unchanged to the mode component, which
        /// holds the mapping between monitors, windows and tabs.
        /// </summary>
        public MonitorConfig GetMonitorConfigForTabViewModel(TabViewModelBase tabViewModel)
        {
            return _modeComponent.GetMonitorConfigForTabViewModel(tabViewModel);
        }

        public MonitorConfig GetMonitorConfigForWindow(Window window)
        {
            return _modeComponent.GetMonitorConfigContainingWindow(window);
        }

        public TabViewModelBase GetTabViewModelForMonitorNumber(int? monitorNumber)
        {
            return _modeComponent.GetTabViewModelForMonitorNumber(monitorNumber);
        }

        public TabContainerViewModelBase GetTabContainerViewModelForMonitorNumber(int? monitorNumber)
        {
            return _modeComponent.GetTabContainerViewModelForMonitorNumber(monitorNumber);
        }

        /// <summary>
        /// A null config gives a zero-size rect at the origin. The top-left corner is cast to int,
        /// so 100.7 becomes 100, while width and height are passed as they are.
        /// </summary>
        public static Rect GetRectForMonitor(MonitorConfig monitorConfig)
        {
            if (monitorConfig == null)
            {
                return new Rect(0, 0, 0, 0);
            }
            return new Rect((int)(monitorConfig.TopLeft.X), (int)(monitorConfig.TopLeft.Y), monitorConfig.Width, monitorConfig.Height);
        }

        public Rect GetRectForMonitorNumber(int? monitorNumber)
        {
            return GetRectForMonitor(_monitorConfigRepo.MonitorConfigCollection.FirstOrDefault(mc => mc.MonitorNumber == monitorNumber));
        }

        /// <summary>
        /// Local here means present in the monitor config repository, unlike GetLocalMonitors,
        /// which matches repository monitors by device id.
        /// </summary>
        public bool IsLocalMonitor(int? monitorNumber)
        {
            return _monitorConfigRepo.MonitorConfigCollection.Any(mc => mc.MonitorNumber == monitorNumber);
        }

        private void ReceiveUpdateMonitorsMessage(UpdateMonitorsLayoutMessage message)
        {
            try
            {
                // It is easier to handle the update here than to save the state of the workspaceManager
                // If we call this we should go with incoming tab instead of saved state
                if (!_workspaceManager.IsWorkspaceLoading && !_loadingWindow)
                {
                    _monitorSyncThread.Signal();
                }
            }
            catch (Exception e)
            {
                // Errors are logged at debug level and not rethrown.
                Logging.Log.DebugException(e);
            }
        }

        private void ReceiveUpdateMonitorCellMessage(UpdateMonitorCellMessage message)
        {
            // Cell changes signal without the loading checks used for layout messages.
            _monitorSyncThread.Signal();
        }

        private void ReceiveUpdateMonitorMaximizedCellMessage(
            UpdateMonitorMaximizedCellMessage message)
        {
            _monitorSyncThread.Signal();
        }

        /// <summary>
        /// Signal handler to sync the workstation monitors with the actual state of the UI the
        /// workstation is displaying on its UI screens.
        /// </summary>
        private async Task UpdateSerMonitorsToMatchReality()
        {
            try
            {
                List<int?> monitorNumbers = _modeComponent.GetMonitorNumbers();
                foreach (int? monitorNumber in monitorNumbers)
                {
                    if (monitorNumber == null)
                        continue;
                    TabContainerViewModelBase tabContainerViewModelBase = GetTabContainerViewModelForMonitorNumber(monitorNumber);
                    TabViewModelBase tabViewModelBase = tabContainerViewModelBase?.SelectedTabViewModel;
                    // A monitor whose container has no selected tab is left untouched in the
                    // repository.
                    if (tabViewModelBase == null)
                        continue;
                    IEnumerable<ISerMonitor> serMonitors =
                        await _repository.Monitors.GetMonitorsAsync(monitorNumber.Value);
                    foreach (ISerMonitor serMonitor in serMonitors)
                    {
                        int? maximizedCellIndex = (tabViewModelBase as TabViewModel)?.GetMaximizedCellIndex();
                        // Converts the 0-based index to the repository's 1-based value. For
                        // example, 0 becomes 1, and no maximized cell or a non-TabViewModel tab
                        // stays null.
                        serMonitor.MaximizedCell = maximizedCellIndex + 1;
                        // Cell tabs report their current layout and monitor walls report PTZ; any
                        // other tab keeps the stored layout.
                        if (tabViewModelBase.Capabilities.Cells.IsSupported)
                        {
                            serMonitor.Layout =
                                tabViewModelBase.Capabilities.Cells.CurrentLayout.ID.ToCellLayout();
                        }
                        else if (tabViewModelBase is MonitorWallTabViewModel)
                        {
                            serMonitor.Layout = CellLayout.PTZ;
                        }

                        // The monitor is saved and its cells refreshed only if the assignments
                        // above changed it, before the cells are synced.
                        if (serMonitor.IsDirty)
                        {
                            await serMonitor.SaveAsync();
                            await serMonitor.RefreshCells();
                        }

                        await UpdateSerMonitorCellsToMatchReality(serMonitor, tabViewModelBase);
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log.DebugException(e);
            }
        }

        /// <summary>
        /// Each repository cell is matched to the tab cell whose 0-based index plus one equals its
        /// Index, and all cell saves run concurrently. Tabs that are not TabViewModel clear every
        /// field except speed.
        /// </summary>
        private Task UpdateSerMonitorCellsToMatchReality(ISerMonitor serMonitor, TabViewModelBase tabViewModelBase)
        {
            return Task.WhenAll(serMonitor.Cells.Select(serMonitorCell =>
            {
                if (tabViewModelBase is TabViewModel vxTab)
                {
                    var matchingCell =
                    vxTab.CellViewModels.FirstOrDefault(c => c.CellDefinition.Index + 1 == serMonitorCell.Index);
                    VideoCellViewModel vxCell = matchingCell as VideoCellViewModel;
                    serMonitorCell.DataSourceId = vxCell?.DataSourceID;
                    IPlaybackManager playbackManager = vxCell?.GetCurrentPlaybackManager();
                    // Live cells and cells without a playback manager clear Time. Speed is left as
                    // it was in those cases.
                    if (playbackManager != null && playbackManager.CurrentVcrMode != VcrMode.LIVE)
                    {
                        if (playbackManager is IPlaybackRequestAbilities playbackRequest)
                        {
                            // A paused cell stores its current position with speed 0; a playing
                            // cell stores the anchor of its play parameter and its current speed.
                            if (playbackManager.CurrentVcrMode == VcrMode.PAUSED)
                            {
                                serMonitorCell.Time = playbackRequest.Position;
                                serMonitorCell.Speed = 0.0;
                            }
                            else
                            {
                                serMonitorCell.Time = playbackRequest.CurrentPlayParameter.Anchor.ToDateTimeUtc();
                                serMonitorCell.Speed = playbackManager.Speed;
                            }
                        }
                        else
                        {
                            serMonitorCell.Time = null;
                        }
                    }
                    else
                    {
                        serMonitorCell.Time = null;
                    }

                    var ptzState = vxCell?.CellPtzHelper?.PtzController?.GetPtzState();
                    if (ptzState != null)
                    {
                        // convert cropbounds back to 0-1000
                        serMonitorCell.X = (int)(1000 * ptzState.CropBounds.Left);
                        serMonitorCell.Y = (int)(1000 * ptzState.CropBounds.Top);

                        serMonitorCell.CropWidth = ptzState.CropBounds.Width;
                        serMonitorCell.CropHeight = ptzState.CropBounds.Height;
                    }
                    else
                    {
                        serMonitorCell.X = null;
                        serMonitorCell.Y = null;
                        serMonitorCell.CropWidth = null;
                        serMonitorCell.CropHeight = null;
                    }
                }
                else
                {
                    serMonitorCell.DataSourceId = null;
                    serMonitorCell.Time = null;
                    serMonitorCell.X = null;
                    serMonitorCell.Y = null;
                    serMonitorCell.CropWidth = null;
                    serMonitorCell.CropHeight = null;
                }

                // Each cell decides for itself whether it needs to be saved.
                return serMonitorCell.SaveAsyncIfNeeded();
            }));
        }

        public MonitorConfig GetMonitorConfigForMonitorNumber(int? monitorNumber)
        {
            return _monitorConfigRepo.MonitorConfigCollection.FirstOrDefault(mc => mc.MonitorNumber == monitorNumber);
        }

        /// <summary>
        /// Stops the sync thread, disposes the gate and removes every messenger registration held
        /// for this instance.
        /// </summary>
        public void Dispose()
        {
            _monitorSyncThread.Dispose();
            _gate.Dispose();
            Messenger.Default.Unregister(this);
        }
    }
}
