/*
 * Hosts a plugin inside a video cell and keeps it in step with the cell's video. LoadPluginAsync
 * waits until the cell's element window exists and a plugin window handle has been assigned, then
 * either creates the plugin through the factory or moves an already loaded one to the new windows.
 * Shutdown runs through three paths: ShutdownPlugin, ForceShutdown and plugin errors. Each path,
 * and any load failure, ends in the shared _cellLife disposable, which resets docking, reports
 * readiness for shutdown and closes the cell unless the caller asked otherwise. OnVideoCellChange
 * turns the stream's aspect ratio, rotation and digital PTZ crop into view data that it pushes to
 * the plugin's observables.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Functional.Option;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.PluginHost;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell.Plugin
{
    public class OverlayPluginViewModel : CommonViewModelBase, IPluginViewModel, ICanBeDropTarget, ICanDockAPlugin
    {
        private readonly IPluginFactory _pluginFactory;
        private readonly ILogger _logger;
        private readonly IDispatcher _dispatcher;
        private readonly OverlayDrawer _overlayDrawer;
        private readonly VideoCellViewModelBase _cell;
        private readonly ICanShutdown _pluginCell;
        private readonly IDisposable _cellLife;
        private readonly PluginRequestAssistant _requestAssistant;
        /// <summary>
        /// Completed by the first nonzero window handle assigned to either handle property;
        /// LoadPluginAsync waits on it before it creates the plugin.
        /// </summary>
        private readonly TaskCompletionSource<int> _pluginWindowCreated;

        /// <summary>
        /// Replaced on every fresh load, and the old one is cancelled first, so only the newest
        /// LoadPluginAsync call goes on to create a plugin.
        /// </summary>
        private CancellationTokenSource _loadPluginCancelToken = new CancellationTokenSource();
        private PluginModel _plugin = null;
        /// <summary>
        /// Starts true and is cleared only when LoadPluginAsync finishes, so a ForceShutdown before
        /// or during the first load is deferred through _needToRemovePlugin.
        /// </summary>
        private bool _loadingPlugin = true;
        private bool _needToRemovePlugin;
        /// <summary>
        /// Read when _cellLife is disposed: when true the cell is left open instead of its
        /// CloseCommand being run.
        /// </summary>
        private bool _cancelClose;
        private bool _makeOpsCenterDropTarget;
        private int _pluginWindowHandle;
        private int _pluginVideoWindowHandle;
        private Dock _dockLocation;
        private double _pluginMinWidth;
        private double _pluginMinHeight;
        private double _pluginMaxWidth = double.MaxValue;
        private double _pluginMaxHeight = double.MaxValue;
        private double _pluginPercentageWidth = 1;
        private double _pluginPercentageHeight = 1;
        private double _overlayDrawingHeight;
        private double _overlayDrawingWidth;
        private bool _ignoreDockLocation = true;
        /// <summary>
        /// Last non-negative aspect ratio seen; a negative input to OnVideoCellChange reuses this
        /// value.
        /// </summary>
        private double _streamAspectRatio;

        public OverlayPluginViewModel(IWorkspaceManager workspaceManager, IPluginFactory pluginFactory,
            ISchedulerFactory schedulerFactory, ISecurityManager securityManager, ICanDoPlayback canDoPlayback,
            IMessenger messenger, IDispatcher dispatcher, ILogger logger, VideoCellViewModelBase cell,
            ICanShutdown pluginCell, ICanToggleFullScreen toggler, IHaveEscapeKeyHandler escaper)
        {
            _pluginFactory = pluginFactory;
            _pluginWindowCreated = new TaskCompletionSource<int>();
            _logger = logger;
            _cell = cell;
            _pluginCell = pluginCell;
            _dispatcher = dispatcher;
            // Disposable.Create runs this action on the first Dispose only, so the error, load
            // failure and forced shutdown paths can all dispose _cellLife without closing the cell
            // twice.
            _cellLife = Disposable.Create(() =>
            {
                Clear();

                pluginCell.RaiseReadyForShutdown();

                if (!_cancelClose)
                {
                    pluginCell.CloseCommand.Execute(null);
                }
            });

            _overlayDrawer = new OverlayDrawer(logger, _dispatcher);
            _requestAssistant = new PluginRequestAssistant(workspaceManager.OnScreenDataSourceManager, new PluginCredentialContainer(workspaceManager), toggler, workspaceManager.UserPreferences, this, escaper, messenger, _cellLife, schedulerFactory.GetUIScheduler(), canDoPlayback, _overlayDrawer, this, cell, dispatcher, workspaceManager, securityManager);

            IgnoreDockLocation = true;
            // True while a drag that carries data is in progress; any message without drag data
            // clears it.
            messenger.Register<NotifyDropTargetsMessage>(this, msg => MakeOpsCenterDropTarget = msg.DragData != null);
        }

        /// <summary>
        /// True only when a plugin exists and has not been disposed; null and disposed both count
        /// as no plugin.
        /// </summary>
        public bool HasPlugin => !(Plugin?.IsDisposed ?? true);

        public bool MakeOpsCenterDropTarget
        {
            get => _makeOpsCenterDropTarget;
            set => Set(ref _makeOpsCenterDropTarget, value);
        }

        public PluginModel Plugin
        {
            get => _plugin;
            private set
            {
                if (Set(ref _plugin, value))
                {
                    NotifyPropertyChanged(nameof(HasPlugin));
                }
            }
        }

        public int PluginWindowHandle
        {
            get => _pluginWindowHandle;
            set
            {
                if (Set(ref _pluginWindowHandle, value))
                {
                    // TrySetResult ignores later calls, so whichever handle is set first wins and
                    // later changes do not complete the task again.
                    _pluginWindowCreated.TrySetResult(value);
                }
            }
        }

        public int PluginVideoWindowHandle
        {
            get => _pluginVideoWindowHandle;
            set
            {
                if (Set(ref _pluginVideoWindowHandle, value))
                {
                    _pluginWindowCreated.TrySetResult(value);
                }
            }
        }

        public PhxShutdownStatus ShutdownStatus { get; set; }

        public Dock DockLocation
        {
            get => _dockLocation;
            set
            {
                if (Set(ref _dockLocation, value))
                {
                    // Waits 100 ms on the dispatcher, then tells the cell's video it moved, so the
                    // video position is recomputed after the dock change.
                    _dispatcher.InvokeAsync(
                        async () => {
                            await Task.Delay(100);
                            _cell.Element?.Video.OnVideoMoved();
                            },
                        DispatcherPriority.Normal);
                }
            }
        }

        public double PluginMinWidth
        {
            get => _pluginMinWidth;
            set => Set(ref _pluginMinWidth, value);
        }

        public double PluginMinHeight
        {
            get => _pluginMinHeight;
            set => Set(ref _pluginMinHeight, value);
        }

        public double PluginMaxWidth
        {
            get => _pluginMaxWidth;
            set => Set(ref _pluginMaxWidth, value);
        }

        public double PluginMaxHeight
        {
            get => _pluginMaxHeight;
            set => Set(ref _pluginMaxHeight, value);
        }

        public double PluginPercentageWidth
        {
            get => _pluginPercentageWidth;
            set => Set(ref _pluginPercentageWidth, value);
        }

        public double PluginPercentageHeight
        {
            get => _pluginPercentageHeight;
            set => Set(ref _pluginPercentageHeight, value);
        }

        public double OverlayDrawingWidth
        {
            get => _overlayDrawingWidth;
            set => Set(ref _overlayDrawingWidth, value);
        }

        public double OverlayDrawingHeight
        {
            get => _overlayDrawingHeight;
            set => Set(ref _overlayDrawingHeight, value);
        }

        public bool IgnoreDockLocation
        {
            get => _ignoreDockLocation;
            set
            {
                // Only a change to true resets the plugin to full width and height; setting it to
                // false keeps the current percentages.
                if (Set(ref _ignoreDockLocation, value) && value)
                {
                    PluginPercentageHeight = 1;
                    PluginPercentageWidth = 1;
                }
            }
        }

        public void ResetState()
        {
            _cancelClose = false;
        }

        /// <summary>
        /// Yields an empty string when no plugin is loaded.
        /// </summary>
        public Task<string> GetPluginState()
        {
            return Plugin?.GetState() ?? Task.FromResult("");
        }


        public async Task LoadPluginAsync(string pluginId, string pluginKey, string pluginState, ElementCreationMonitor elementCreationMonitor, ITucsonController tucsonController)
        {
            ShutdownStatus = PhxShutdownStatus.None;

            try
            {
                
                // An existing plugin is reused, not recreated; only the overlay drawer and target
                // windows are refreshed.
                if (Plugin != null)
                {
                    _logger.Debug("Plugin Process already loaded.");
                    _overlayDrawer.Load(tucsonController);

                    // This is used when we move a plugin from one layout to another
                    await Plugin.SwitchWindow(PluginWindowHandle, PluginVideoWindowHandle);
                }
                else
                {
                    _loadPluginCancelToken.Cancel();
                    _loadPluginCancelToken = new CancellationTokenSource();
                    CancellationToken loadToken = _loadPluginCancelToken.Token;
                    // A missing plugin throws, and the catch below disposes _cellLife, which
                    // closes the cell unless _cancelClose is set.
                    Option<PluginMetaData> pluginMetaData = _pluginFactory.Get(pluginId, pluginKey);
                    if (!pluginMetaData.HasValue)
                    {
                        throw new InvalidOperationException($"Plugin ID={pluginId},Key={pluginKey} not found.");
                    }
                    string savedState = pluginState;

                    // Both the element window and a plugin window handle must exist before
                    // creation; the token check after them drops this call if a newer load started
                    // meanwhile.
                    await elementCreationMonitor.WindowCreatedTask;
                    await _pluginWindowCreated.Task;
                    if (loadToken.IsCancellationRequested)
                    {
                        return;
                    }

                    _overlayDrawer.Load(tucsonController);

                    // IntPtr.Zero.ToInt32() passes 0 as the first handle argument.
                    Plugin = await _pluginFactory.CreateNewInstance(IntPtr.Zero.ToInt32(), PluginWindowHandle, PluginVideoWindowHandle,
                        pluginMetaData.Value, savedState, _requestAssistant, loadToken);
                    Plugin.Error += PluginError;
                }

                // Set by ForceShutdown while loading: the deferred removal stops the plugin once
                // it exists, fetching its state first and discarding the result.
                if (_needToRemovePlugin)
                {
                    await GetPluginState();
                    await Plugin.Stop();
                }
            }
            catch(Exception ex)
            {
                // Any load failure closes the cell through _cellLife.
                _logger.Exception(ex);
                _cellLife.Dispose();
            }
            finally
            {
                // Runs on every exit, including the early cancellation return, so later
                // ForceShutdown calls dispose at once.
                _loadingPlugin = false;
            }
        }

        public void OnVideoRemoved()
        {
            _requestAssistant?.OnVideoRemoved();
        }

        public void OnVideoCellChange(double aspectRatio, VideoRotation rotation)
        {
            // Negative means no new ratio; the stored value is re-pushed with the new rotation.
            if (aspectRatio >= 0)
            {
                _streamAspectRatio = aspectRatio;
            }

            // Order matters only for the plugin's view of the data: ratio, then PTZ crop, then the
            // window placement derived from both.
            UpdateStreamAspectRatio(_streamAspectRatio);
            UpdateDigitalPtz(rotation);
            UpdateVideoView(_streamAspectRatio, rotation);
        }

        /// <summary>
        /// Stops the plugin gracefully but does not dispose _cellLife; cancelClose is kept for when
        /// that later happens.
        /// </summary>
        public async Task ShutdownPlugin(bool cancelClose = false)
        {
            _cancelClose = cancelClose;
            _logger.Debug("Send Shutdown request to plugin.");

            // Wait for the Plugin to respond to see if it can be shut down gracefully.
            await (Plugin?.Stop() ?? Task.CompletedTask);

            NotifyPropertyChanged(nameof(HasPlugin));
        }

        public void ForceShutdown(bool cancelClose = false)
        {
            _cancelClose = cancelClose;

            _cell.WantsJoystickOrKeyboardInput = false;

            // Disposal cannot happen before the plugin exists, so it is deferred to the end of
            // LoadPluginAsync.
            if (_loadingPlugin)
            {
                _needToRemovePlugin = true;
                return;
            }

            Plugin?.Dispose();
            NotifyPropertyChanged(nameof(HasPlugin));
            _requestAssistant?.Dispose();
            _cellLife.Dispose();
        }

        public override void Cleanup()
        {
            if (!HasPlugin)
            {
                // If the plugin is loaded we dispose in the cellLife.Dispose
                _requestAssistant.Dispose();
            }

            base.Cleanup();
        }

        /// <summary>
        /// async void event handler: Stop failures are logged and the cell life is disposed
        /// regardless.
        /// </summary>
        private async void PluginError(object sender, PluginErrorEventArgs e)
        {
            _logger.Debug($"PluginError: {e.Message}.");
            try
            {
                await (Plugin?.Stop() ?? Task.CompletedTask);
            }
            catch (Exception ex)
            {
                _logger.Exception(ex);
            }
            _cellLife.Dispose();
        }

        private void Clear()
        {
            IgnoreDockLocation = true;
        }

        /// <summary>
        /// Converts the PTZ crop (normalized 0..1 bounds, full frame if empty) into the rotated
        /// view's coordinates. Example Rot90 with crop X=0.1, Y=0.2, W=0.5, H=0.4: Width=0.4,
        /// Height=0.5, X=0.2, Y=1-(0.1+0.5)=0.4. Rot180 of the same crop gives X=1-0.6=0.4,
        /// Y=1-0.6=0.4 with size unchanged.
        /// </summary>
        private void UpdateDigitalPtz(VideoRotation rotation)
        {
            DigitalPtzController ptzController = _cell.CellPtzHelper.PtzController as DigitalPtzController;
            if (ptzController == null) return;

            double origX = 0;
            double origY = 0;
            double width = 1;
            double height = 1;
            ISerPtzState state = ptzController.GetPtzState();
            if (state.CropBounds.Width != 0 && state.CropBounds.Height != 0)
            {
                width = state.CropBounds.Width;
                height = state.CropBounds.Height;
                origX = state.CropBounds.X;
                origY = state.CropBounds.Y;
            }

            VideoViewDigitalPtzInfo info = new VideoViewDigitalPtzInfo();
            switch (rotation)
            {
                case VideoRotation.Rot180:
                    info.Width = width;
                    info.Height = height;
                    info.X = 1 - (origX + width);
                    info.Y = 1 - (origY + height);
                    break;
                case VideoRotation.Rot90:
                    info.Width = height;
                    info.Height = width;
                    info.X = origY;
                    info.Y = 1 - (origX + width);
                    break;
                case VideoRotation.Rot270:
                    info.Width = height;
                    info.Height = width;
                    info.X = 1 - (origY + height);
                    info.Y = origX;
                    break;
                default:
                    info.Width = width;
                    info.Height = height;
                    info.X = origX;
                    info.Y = origY;
                    break;
            }

            Plugin?.VideoViewDigitalPtzInfo.OnNext(info);
        }

        private void UpdateStreamAspectRatio(double aspectRatio)
        {
            VideoViewStreamAspectRatio info = new VideoViewStreamAspectRatio();
            info.AspectRatio = aspectRatio;

            Plugin?.VideoViewStreamAspectRatio.OnNext(info);
        }

        /// <summary>
        /// Fits the video into the overlay pane, centred, and sizes the overlay drawing to match.
        /// </summary>
        private void UpdateVideoView(double aspectRatio, VideoRotation rotation)
        {
            double streamAspectRatio = aspectRatio;

            // Scaling the stream
            DigitalPtzController ptzController = _cell.CellPtzHelper.PtzController as DigitalPtzController;
            double width = 1;
            double height = 1;
            if (ptzController != null)
            {
                ISerPtzState state = ptzController.GetPtzState();
                if (state.CropBounds.Width != 0 && state.CropBounds.Height != 0)
                {
                    width = state.CropBounds.Width;
                    height = state.CropBounds.Height;
                }
            }

            VideoViewWindow info = new VideoViewWindow();

            switch (rotation)
            {
                case VideoRotation.Rot180:
                    info.Rotation = 180;
                    break;
                case VideoRotation.Rot90:
                    info.Rotation = 90;
                    break;
                case VideoRotation.Rot270:
                    info.Rotation = 270;
                    break;
                default:
                    info.Rotation = 0;
                    break;
            }

            if (_cell.Element != null)
            {
                double width2 = _cell.Element.Overlay.Visual.ActualWidth;
                double height2 = _cell.Element.Overlay.Visual.ActualHeight;

                // A crop narrows or widens the shown content: ratio 16/9 with crop width 0.5 and
                // height 1 gives contentW 0.889, a ratio of about 0.889.
                double contentW = streamAspectRatio * width;
                double contentH = 1 * height;

                // Skips the update while the ratio is still 0 (none received yet) or the pane has
                // no size.
                if (contentW == 0 || contentH == 0 || width2 == 0 || height2 == 0)
                {
                    return;
                }

                // Aspect ratio of background image
                var streamAspectRatio2 = contentW / contentH;
                // A quarter turn swaps width and height, so the ratio inverts: 1.778 becomes
                // 0.5625.
                if (rotation == VideoRotation.Rot90 || rotation == VideoRotation.Rot270)
                {
                    streamAspectRatio2 = 1 / streamAspectRatio2;
                }



                var widgetAspectRatio = width2 / height2; // Pane's aspect ratio
                // Letterbox when the stream is wider than the pane, pillarbox otherwise. Example
                // 16/9 stream in an 800x800 pane: 1.778 > 1, so Width=1, Height=0.5625, X=0,
                // Y=0.21875, drawing 800x450. Rotated 90: 0.5625 < 1, so Width=0.5625, Height=1,
                // X=0.21875.
                if (streamAspectRatio2 > widgetAspectRatio)
                {
                    info.Width = 1;
                    info.Height = (widgetAspectRatio) / streamAspectRatio2;
                }
                else
                {
                    info.Width = (streamAspectRatio2) / widgetAspectRatio;
                    info.Height = 1;
                }

                info.X = (1 - info.Width) / 2;
                info.Y = (1 - info.Height) / 2;


                OverlayDrawingWidth = width2 * info.Width;
                OverlayDrawingHeight = height2 * info.Height;

                Plugin?.VideoViewWindow.OnNext(info);

            }
        }
    }
}
