/*
 * Connects one plugin, running in a plugin host cell, to the cell that contains it. Requests
 * coming from the plugin, such as playback control, docking, overlays, full screen, launching
 * content and credentials, are forwarded to the cell's capability objects. Events going the other
 * way, such as on-screen data source changes, playback ticks, thumbnail preference changes and
 * center-on-map messages, are pushed into PluginModel's streams, gated by the Give... flags the
 * plugin sets. The capability objects are injected once and can be swapped later through
 * SwitchCapabilities. ShutPluginDown or Dispose tears down the shared subscriptions.
 */
using Functional.Option;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Unit = System.Reactive.Unit;

using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Plugins;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell.Plugin
{
    public class PluginRequestAssistant : NotifyPropertyChangedBase, IPluginRequestAssistant, IDisposable
    {
        /// <summary>
        /// The dependencies in this block are set only in the constructor; the capability fields
        /// below are replaced each time SwitchCapabilities runs.
        /// </summary>
        private readonly IOnscreenDataSourceContainer _onScreenDataSourceContainer;
        private readonly IPluginCredentialContainer _credentialContainer;
        private readonly ISerPhxUserPreferences _userPreferences;
        private readonly IMessenger _messenger;
        private readonly IScheduler _scheduler;
        private readonly IDispatcher _dispatcher;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ISecurityManager _securityManager;

        /// <summary>
        /// Disposed last in ShutPluginDown, after the plugin model, so the containing cell outlives
        /// the plugin's own cleanup.
        /// </summary>
        private IDisposable _containingCellLife;
        private ICanToggleFullScreen _fullScreenControl;
        private ICanBeDropTarget _containingCell;
        private IHaveEscapeKeyHandler _escapeKeyHandler;
        private ICanDoPlayback _playable;
        private ICanDockAPlugin _dockingThings;
        private ICanDrawOverlays _videoOverlays;
        private CellViewModelBase _cell;

        /// <summary>
        /// Backing fields for the opt-in flags; each event path checks its flag before forwarding
        /// anything to PluginModel.
        /// </summary>
        private bool _givePluginDataSourceAddRemoveNotifications;
        private bool _givePluginJoysticInput;
        private bool _pluginWantsToBeADropTarget;
        private bool _givePluginCenterDataSourceOnMapNotifications;
        private bool _givePluginCenterPlaybackStateNotifications;
        private bool _givePluginVideoViewNotifications;

        /// <summary>
        /// Each subscription is reset to Disposable.Empty once it is released, so disposing it a
        /// second time does nothing.
        /// </summary>
        private IDisposable _playbackStateTickSubscription;
        private IDisposable _dataSourceAddedSubscription;
        private IDisposable _dataSourceRemovedSubscription;

        /// <summary>
        /// The most recent arguments passed to SetDockParameters, which RestoreDockState replays.
        /// </summary>
        private DockInfo _savedDockInfo;

        public PluginRequestAssistant(IOnscreenDataSourceContainer onScreenDataSourceContainer,
            IPluginCredentialContainer credentialContainer, ICanToggleFullScreen fullScreenControl,
            ISerPhxUserPreferences userPreferences, ICanBeDropTarget containingCell,
            IHaveEscapeKeyHandler escapeKeyHandler, IMessenger messenger, IDisposable containingCellLife,
            IScheduler scheduler, ICanDoPlayback playable, ICanDrawOverlays videoOverlays, ICanDockAPlugin dockingThings,
            CellViewModelBase cell, IDispatcher dispatcher,
            IWorkspaceManager workspaceManager, ISecurityManager securityManager)
        {
            _onScreenDataSourceContainer = onScreenDataSourceContainer;
            _credentialContainer = credentialContainer;
            _userPreferences = userPreferences;
            _messenger = messenger;
            _scheduler = scheduler;
            _dispatcher = dispatcher;
            _workspaceManager = workspaceManager;
            _securityManager = securityManager;
            _playbackStateTickSubscription = Disposable.Empty;

            // Runs before the event wiring below. Its drop-target setter writes through
            // _containingCell, so containingCell must not be null.
            SwitchCapabilities(containingCellLife, fullScreenControl, containingCell, escapeKeyHandler, playable, dockingThings, videoOverlays, cell);

            _userPreferences.PropertyChanged += UserPreferences_PropertyChanged;

            _messenger.Register<CenterCameraOnMapMessage>(this, ReceiveCenterCameraOnMapMessage);

            // These subscriptions are made whatever the flags are set to; the handlers drop events
            // until GivePluginDataSourceAddRemoveNotifications is true.
            _dataSourceAddedSubscription = _onScreenDataSourceContainer.DataSourcesAddedToScreen
            .Subscribe(OnDataSourceAddedToScreen);
            _dataSourceRemovedSubscription = _onScreenDataSourceContainer.DataSourcesRemovedFromScreen
            .Subscribe(OnDataSourceRemovedFromScreen);
        }

        /// <summary>
        /// Points the assistant at a new set of cell capabilities. It resets the playback tick
        /// interval to 100 ms and reapplies the current drop-target choice, so the new containing
        /// cell gets MakeOpsCenterDropTarget = !PluginWantsToBeADropTarget. A playback timer that
        /// is already running keeps its old interval until the playback flag is set again.
        /// </summary>
        public void SwitchCapabilities(IDisposable containingCellLife, ICanToggleFullScreen fullScreenControl,
            ICanBeDropTarget containingCell, IHaveEscapeKeyHandler escapeKeyHandler, ICanDoPlayback playable, ICanDockAPlugin dockingThings,
            ICanDrawOverlays videoOverlays, CellViewModelBase cell)
        {
            _containingCellLife = containingCellLife;
            _fullScreenControl = fullScreenControl;
            _containingCell = containingCell;
            _escapeKeyHandler = escapeKeyHandler;
            _playable = playable;
            _dockingThings = dockingThings;
            _videoOverlays = videoOverlays;
            _cell = cell;

            PlaybackStateTimeInterval = TimeSpan.FromMilliseconds(100);
            PluginWantsToBeADropTarget = _pluginWantsToBeADropTarget;
        }

        /// <summary>
        /// Every push to the plugin goes through this with ?., so events that arrive before it is
        /// set are dropped. SetLoginCredentials is the exception and needs it set.
        /// </summary>
        public PluginModel PluginModel { get; set; }

        public bool GivePluginDataSourceAddRemoveNotifications
        {
            get => _givePluginDataSourceAddRemoveNotifications;

            set
            {
                // Despite its name, this holds the flag's value before the change. The initial
                // snapshot is sent only on a false-to-true switch, so setting true twice sends it
                // once.
                var wasChanged = _givePluginDataSourceAddRemoveNotifications;
                Set(ref _givePluginDataSourceAddRemoveNotifications, value);

                // If the plugin wants to know about onscreen datasources and it didn't before then notify the plugin about those onscreen datasources
                if (value && !wasChanged)
                    SendOnscreenNotificationForAllOnScreenDataSources();
            }
        }

        public bool GivePluginJoystickInput
        {
            get => _givePluginJoysticInput;
            set => Set(ref _givePluginJoysticInput, value);
        }

        public bool PluginWantsToBeADropTarget
        {
            get => _pluginWantsToBeADropTarget;
            set
            {
                Set(ref _pluginWantsToBeADropTarget, value);
                // The cell's own drop handling is turned off while the plugin takes drops, and
                // turned back on when it stops.
                _containingCell.MakeOpsCenterDropTarget = !value;
            }
        }

        public bool GivePluginCenterDataSourceOnMapNotifications
        {
            get => _givePluginCenterDataSourceOnMapNotifications;
            set => Set(ref _givePluginCenterDataSourceOnMapNotifications, value);
        }

        /// <summary>
        /// Read only when the playback timer is started, so changing it has no effect until
        /// GivePluginPlaybackStateNotifications is set again.
        /// </summary>
        public TimeSpan PlaybackStateTimeInterval { get; set; }

        public bool GivePluginPlaybackStateNotifications
        {
            get => _givePluginCenterPlaybackStateNotifications;

            set
            {
                // Any running timer is disposed before the new value is stored, so setting true
                // while already true restarts the timer rather than adding a second one.
                if (GivePluginPlaybackStateNotifications)
                {
                    _playbackStateTickSubscription.Dispose();
                    _playbackStateTickSubscription = Disposable.Empty;
                }

                Set(ref _givePluginCenterPlaybackStateNotifications, value);
                if (GivePluginPlaybackStateNotifications)
                {
                    // Interval ticks are moved onto _scheduler so that SendPlaybackStateUpdate
                    // runs there. With the default interval the plugin gets about ten updates per
                    // second.
                    _playbackStateTickSubscription = Observable.Interval(PlaybackStateTimeInterval)
                        .ObserveOn(_scheduler)
                        .Subscribe(p => { SendPlaybackStateUpdate(); });
                }
            }
        }

        public bool GivePluginVideoViewNotifications
        {
            get => _givePluginVideoViewNotifications;
            set => Set(ref _givePluginVideoViewNotifications, value);
        }

        /// <summary>
        /// Builds one playback snapshot for the plugin. It uses the sync group's manager when the
        /// cell belongs to a sync group, and the cell's own manager otherwise.
        /// </summary>
        private void SendPlaybackStateUpdate()
        {
            var currentPlaybackParams = _playable?.IsInSyncGroup == true
                ? _playable?.SyncPlaybackManager?.GetPlaybackState().PlayParameter
                : _playable?.PlaybackManager?.GetPlaybackState().PlayParameter;

            // Nothing is sent when there is no play parameter, or when the loaded source is
            // missing or a NullDataSource. The flag is checked again because a tick already queued
            // on the scheduler can still arrive after notifications are turned off.
            if (currentPlaybackParams != null && _playable.DataSourceViewModel != null &&
                _playable.DataSourceViewModel.SerDataSource != null &&
                !(_playable.DataSourceViewModel.SerDataSource is NullDataSource) &&
                GivePluginPlaybackStateNotifications)
            {
                PluginModel?.PlaybackState.OnNext(new DataSourceState()
                {
                    DataSource = new Dranetia.Phoenix.PluginHost.IPC.Services.DataSource()
                    {
                        UniqueIdentifier = _playable?.DataSourceViewModel?.SerDataSource?.ID ?? string.Empty,
                        Number = _playable?.DataSourceViewModel?.SerDataSource?.Number?.ToString() ?? string.Empty
                    },
                    PlaybackState = new PlaybackState()
                    {
                        Anchor = currentPlaybackParams.Anchor.ToMillisSinceEpoch(),
                        Initiate = currentPlaybackParams.Initiated.ToMillisSinceEpoch(),
                        Speed = currentPlaybackParams.Speed
                    },
                    IsOnScreen = true
                });
            }
        }

        /// <summary>
        /// Tells a plugin that is subscribed to playback that no video is shown: empty identifiers,
        /// zero times and speed, and IsOnScreen false.
        /// </summary>
        public void OnVideoRemoved()
        {
            if (GivePluginPlaybackStateNotifications)
            {
                PluginModel?.PlaybackState.OnNext(new DataSourceState()
                {
                    DataSource = new Dranetia.Phoenix.PluginHost.IPC.Services.DataSource()
                    {
                        UniqueIdentifier = string.Empty,
                        Number = string.Empty
                    },
                    PlaybackState = new PlaybackState()
                    {
                        Anchor = 0,
                        Initiate = 0,
                        Speed = 0
                    },
                    IsOnScreen = false
                });
            }
        }

        public void SetLoginCredentials(string credentials)
        {
            // Dereferences PluginModel without a null check, so this is only valid once the model
            // has been assigned.
            _credentialContainer.SavePassword(PluginModel.PluginMetaData.PasswordKey, credentials);
        }

        private void SendOnscreenNotificationForAllOnScreenDataSources()
        {
            // This happens once when the plugin loads

            // Also note, there is a possibility that we miss sending updates to a plugin when an onscreen datasource
            // is added or removed and the plugin subscribes between PluginHost.InitializePlugin and when the GivePlugin...WantsPluginNotifications = true
            foreach (var dataSource in _onScreenDataSourceContainer.GetOnScreenDataSources())
                PluginModel?.DataSourcesShown.OnNext(ConvertToDataSource(dataSource));
        }

        public bool IsParentCellFullScreen => _cell.IsMaximizedCellActivated;

        public void ToggleFullScreenInParentCell()
        {
            _fullScreenControl.ToggleFullScreen();
        }

        /// <summary>
        /// The order matters here. Preference and stream subscriptions are dropped first so nothing
        /// is pushed into a disposed model, then overlays are cleared (without awaiting), then the
        /// model is disposed, and finally the containing cell's lifetime is ended.
        /// </summary>
        public void ShutPluginDown()
        {
            Log.Debug("Plugin wants to be shut down.");
            _userPreferences.PropertyChanged -= UserPreferences_PropertyChanged;
            ClearSubscriptions();
            RemoveAllOverlays();
            PluginModel?.Dispose();
            _containingCellLife.Dispose();
        }

        public void PluginEscapeKeyPressed()
        {
            _escapeKeyHandler.EscKeyPressed();
        }
        public void OnMouseDown()
        {
            // Click on plugin cell - make that cell the selected cell.
            if (_cell.IsSelected == false)
            {
                // The selection request is posted through the dispatcher rather than sent inline,
                // and only when the cell is not already selected.
                _dispatcher.InvokeAsync(() =>
                    {
                        _messenger.Send(new RequestCellSelectedMessage(_cell.CellInfo.Id));
                    },
                    DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// The playback commands in this group forward to the current playback manager. When no
        /// playable capability was given they return an already completed task, so callers can
        /// always await the result.
        /// </summary>
        public Task Play(PlayParameter playParam)
        {
            return _playable?.GetCurrentPlaybackManager().Play(playParam) ?? Task.CompletedTask;
        }

        public Task Pause()
        {
            return _playable?.GetCurrentPlaybackManager().Pause(true) ?? Task.CompletedTask;
        }

        public Task UnPause()
        {
            return _playable?.GetCurrentPlaybackManager().Play(true) ?? Task.CompletedTask;
        }

        public Task Seek(DateTime startTime)
        {
            return _playable?.GetCurrentPlaybackManager().Seek(startTime, true) ?? Task.CompletedTask;
        }

        public Task AdjustSpeed(double speed)
        {
            return _playable?.GetCurrentPlaybackManager().Play(speed, true) ?? Task.CompletedTask;
        }
        public Task JumpToLive()
        {
            return _playable?.GetCurrentPlaybackManager().GoLive(true) ?? Task.CompletedTask;
        }

        public void RestoreDockState()
        {
            // Throws when nothing has been saved, meaning the saved info still equals
            // DockInfo.Empty.
            if (_savedDockInfo == DockInfo.Empty)
                throw new InvalidOperationException("No backed up info exists.");

            // Replaying through SetDockParameters also stores the same info again as the saved
            // state.
            SetDockParameters(_savedDockInfo.AnchorPosition, _savedDockInfo.Percentage,
                _savedDockInfo.MinWidthAndHeight, _savedDockInfo.MaxWidthAndHeight);
        }

        /// <summary>
        /// Applies the plugin's docking request. Percentage is on a 0–100 scale; for example, Left
        /// with 25 gives a width fraction of 0.25 and a height fraction of 1. The min/max values
        /// apply to width for Left/Right and to height for Top/Bottom, and the other axis gets a
        /// 20-pixel minimum and no maximum.
        /// </summary>
        public void SetDockParameters(Option<Dock> anchorPosition, double percentage, int minWidthAndHeight, int maxWidthAndHeight)
        {
            if (_dockingThings == null)
                throw new InvalidOperationException("Can't call SetDockParameters if no dockable container was given in the constructor.");

            // Saved before anything is applied, so RestoreDockState can reproduce this exact call.
            _savedDockInfo = new DockInfo(anchorPosition, percentage, minWidthAndHeight, maxWidthAndHeight);

            _dockingThings.IgnoreDockLocation = !anchorPosition.HasValue;
            if (anchorPosition.HasValue)
            {
                if (anchorPosition.Value == Dock.Left || anchorPosition.Value == Dock.Right)
                {
                    _dockingThings.PluginMinWidth = minWidthAndHeight;
                    _dockingThings.PluginMaxWidth = maxWidthAndHeight;
                    _dockingThings.PluginMinHeight = 20;
                    _dockingThings.PluginMaxHeight = double.MaxValue;
                    _dockingThings.PluginPercentageHeight = 1;
                    _dockingThings.PluginPercentageWidth = percentage / 100;
                }
                else
                {
                    //Dock.Top || Dock.Bottom
                    _dockingThings.PluginMinWidth = 20;
                    _dockingThings.PluginMaxWidth = double.MaxValue;
                    _dockingThings.PluginMinHeight = minWidthAndHeight;
                    _dockingThings.PluginMaxHeight = maxWidthAndHeight;
                    _dockingThings.PluginPercentageHeight = percentage / 100;
                    _dockingThings.PluginPercentageWidth = 1;
                }
                _dockingThings.DockLocation = anchorPosition.Value; //Since we're going to be called from another thread, this value won't actually be set until the plugin is loaded.
            }
            else
            {
                // With no anchor the dock location is ignored, both axes become 20-to-unbounded,
                // and the percentage fractions are left as they were.
                _dockingThings.PluginMinWidth = 20;
                _dockingThings.PluginMaxWidth = double.MaxValue;
                _dockingThings.PluginMinHeight = 20;
                _dockingThings.PluginMaxHeight = double.MaxValue;
            }
        }

        /// <summary>
        /// Releases subscriptions, the preference handler and the messenger registration. It can
        /// run after ShutPluginDown, because cleared subscriptions are no-op disposables.
        /// </summary>
        public void Dispose()
        {
            ClearSubscriptions();
            _userPreferences.PropertyChanged -= UserPreferences_PropertyChanged;
            _messenger.Unregister(this);
        }

        private void UserPreferences_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the thumbnail preference is forwarded; all other preference changes are
            // ignored.
            if (e.PropertyName.Equals(nameof(ISerPhxUserPreferences.ShowThumbnailsInInfoPanels)))
            {
                PluginModel?.ThumbnailPreferenceEnabled.OnNext(_userPreferences.ShowThumbnailsInInfoPanels);
            }
        }

        private void ReceiveCenterCameraOnMapMessage(CenterCameraOnMapMessage message)
        {
            // Forwards every center-on-map message to the plugin, using the message's data source
            // ID and camera number.
            PluginModel?.CenterOnMap(ConvertToDataSource(message)).RunAsync();
        }

        private void OnDataSourceAddedToScreen(OnScreenDataSource dataSourceAdded)
        {
            if (!GivePluginDataSourceAddRemoveNotifications)
                return;

            PluginModel?.DataSourcesShown.OnNext(ConvertToDataSource(dataSourceAdded));
        }

        private void OnDataSourceRemovedFromScreen(OnScreenDataSource dataSourceRemoved)
        {
            if (!GivePluginDataSourceAddRemoveNotifications)
                return;

            PluginModel?.DataSourcesRemoved.OnNext(ConvertToDataSource(dataSourceRemoved));
        }

        /// <summary>
        /// Both fields of the outgoing DataSource are filled from DataSourceID.
        /// </summary>
        private Dranetia.Phoenix.PluginHost.IPC.Services.DataSource ConvertToDataSource(OnScreenDataSource dataSource)
        {
            return new Dranetia.Phoenix.PluginHost.IPC.Services.DataSource()
            {
                UniqueIdentifier = dataSource.DataSourceID,
                Number = dataSource.DataSourceID
            };
        }

        private Dranetia.Phoenix.PluginHost.IPC.Services.DataSource ConvertToDataSource(CenterCameraOnMapMessage message)
        {
            return new Dranetia.Phoenix.PluginHost.IPC.Services.DataSource()
            {
                UniqueIdentifier = message.DataSourceId,
                Number = message.CameraNumber
            };
        }

        /// <summary>
        /// Each subscription is disposed and then replaced with Disposable.Empty, so a later
        /// Dispose or a playback flag toggle can safely dispose it again.
        /// </summary>
        private void ClearSubscriptions()
        {
            _playbackStateTickSubscription.Dispose();
            _dataSourceAddedSubscription.Dispose();
            _dataSourceRemovedSubscription.Dispose();

            _playbackStateTickSubscription = Disposable.Empty;
            _dataSourceAddedSubscription = Disposable.Empty;
            _dataSourceRemovedSubscription = Disposable.Empty;
        }

        public void LaunchDataSources(List<IDataSourceStartInfo> dataSourcesToLaunch)
        {
            // Runs through the dispatcher. Exactly one source loads into the next free cell; any
            // other count, including zero, opens a new tab window with the whole list.
            _dispatcher.Dispatch(() =>
            {
                if (dataSourcesToLaunch.Count == 1)
                {
                    _workspaceManager.LoadCellSourceInNextAvailableCell(
                        dataSourcesToLaunch[0],
                        LaunchContentSourceTriggerType.PLUGIN);
                }
                else
                {
                    _workspaceManager.OpenNewTabWindow(dataSourcesToLaunch, null, true,
                        LaunchContentSourceTriggerType.PLUGIN);
                }
            });
        }

        public void LaunchContent(List<ICellStartInfo> cellContentToLaunch)
        {
            // The log tolerates a null list, but the Count check further down does not.
            Log.Debug($"Preparing to load content into {cellContentToLaunch?.Count ?? 0} cells");

            void OpenNewTabWindow()
            {
                var listOfCellStartInfo = new List<IHaveCellStartInfo>();
                // Each item is wrapped according to its runtime type. IPluginStartInfo is tested
                // first, so an item implementing both interfaces becomes a plugin cell. The cast
                // in the second case gives both branches the common IHaveCellStartInfo return
                // type.
                listOfCellStartInfo.AddRange(cellContentToLaunch.Select(x =>
                {
                    switch (x)
                    {
                        case IPluginStartInfo _:
                            return new HasPluginCellStartInfo(x as IPluginStartInfo);
                        case IDataSourceStartInfo _:
                            return (IHaveCellStartInfo)new HasDatasourceCellStartInfo(x as IDataSourceStartInfo);
                        default:
                            // AddRange enumerates the items right away on the calling thread, so
                            // an unsupported item throws here before any tab window is requested.
                            throw new NotSupportedException();
                    }
                }));

                // The multi-item path opens the tab window on a thread-pool task and does not
                // await it, unlike the single-item path, which goes through the dispatcher.
                Task.Run(() =>
                {
                    return
                        _workspaceManager.OpenNewTabWindow(listOfCellStartInfo, null, true,
                            LaunchContentSourceTriggerType.PLUGIN);

                });
            }

            // A single item loads into the next available cell; any other count opens a new tab
            // window with every item.
            if (cellContentToLaunch.Count == 1)
            {
                _dispatcher.Dispatch(() => _workspaceManager.LoadCellSourceInNextAvailableCell(cellContentToLaunch[0],
                    LaunchContentSourceTriggerType.PLUGIN));
            }
            else
            {
                OpenNewTabWindow();
            }
        }

        /// <summary>
        /// The overlay calls below pass straight through to the overlay capability when one was
        /// supplied.
        /// </summary>
        public Task DrawOverlay(DrawOverlayRequest request)
        {
            return _videoOverlays?.DrawOverlay(request);
        }

        public Task UpdateOverlay(DrawOverlayRequest request)
        {
            return _videoOverlays?.UpdateOverlay(request);
        }

        public Task RemoveOverlay(string overlayId)
        {
            return _videoOverlays?.RemoveOverlay(overlayId);
        }

        public Task RemoveAllOverlays()
        {
            return _videoOverlays?.RemoveAllOverlays();
        }

        /// <summary>
        /// Returns the IDs of every data source whose Number equals the parsed value; several IDs
        /// can share a number. For example, "12" returns all IDs numbered 12, while "abc", null or
        /// an out-of-range value makes int.Parse throw, which is logged and gives an empty list.
        /// </summary>
        public List<string> GetDatasourceIdsFromNumber(string numberString)
        {
            var results = new List<string>();

            try
            {
                // Parse will throw if the numberString is not right
                var number = int.Parse(numberString);

                // This actually returns ALL resources that we have so we need to filter it in case the security manager ever gets filtered by server credentials
                if (_securityManager.Repository.DataSources.Resources?.Any() == true)
                    results.AddRange(_securityManager.Repository.DataSources.Resources
                        .Where(x => x.Number == number).Select(x => x.ID));
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }

            return results;
        }

        public void SetDataSource(string dataSourceId, DateTime startTimeUtc)
        {
            // Loads the given source into this plugin's cell at the UTC start time; the overload
            // below passes null instead of a time.
            _cell.LoadDataSourceAtTime(dataSourceId, startTimeUtc).RunAsync();
        }

        public void SetDataSource(string dataSourceId)
        {
            _cell.LoadDataSourceAtTime(dataSourceId, null).RunAsync();
        }

        public void ExitJoystickMode()
        {
            // Only acts when PTZ is active, and only on cells that are PluginCellViewModel
            // instances; otherwise it does nothing.
            if (_cell.Status != CameraPtzStatus.None)
            {
                (_cell as PluginCellViewModel)?.DeactivatePtz();
            }
        }
    }
}
