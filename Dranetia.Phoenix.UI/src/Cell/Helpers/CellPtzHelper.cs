/*
 * Chooses, builds and holds the PTZ controllers for one video cell, and sends the cell's pan,
 * tilt, zoom, focus and iris requests to whichever controller is active. LoadPtzController picks a
 * primary controller by device type: a Serenity-backed optical controller, an immersive one, a
 * digital one, or an error placeholder. For optical sources it also builds a digital secondary,
 * and the Switch methods then move PtzController between primary and secondary. Every user command
 * goes through DoPtz, which runs only while the cell reports PTZ status and absorbs request
 * failures. Zoom begin and end calls share two flags so that an end arriving mid-begin is deferred
 * until the begin completes, and Dispose shuts both controllers down and falls back to the null
 * controller.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Cell.Ptz.Immersive;
using Dranetia.Phoenix.UI.Cell.Ptz.Limited;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Cell.Ptz.Serenity;
using Dranetia.Phoenix.UI.Cell.Util;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public class CellPtzHelper : NotifyPropertyChangedBase, IDisposable
    {
        /// <summary>
        /// All three start as the shared null controller rather than null, so Shutdown, Stop and
        /// the command methods can run before any load without null checks.
        /// </summary>
        private IPtzController _ptzController = NullPtzController.Instance;
        private IPtzController _primaryPtzController = NullPtzController.Instance;
        private IPtzController _secondaryPtzController = NullPtzController.Instance;

        /// <summary>
        /// The controller that commands currently go to, either the primary or the secondary. Its
        /// only writers are the constructor, LoadPtzController, the two Switch methods and Dispose,
        /// all going through the base class Set.
        /// </summary>
        public IPtzController PtzController
        {
            get { return _ptzController; }
            private set { Set(ref _ptzController, value); }
        }

        /// <summary>
        /// Non-null only after an immersive source is loaded, when it holds the data source's
        /// cached controller; every other kind of load sets it back to null.
        /// </summary>
        public ISerPtzController SerPtzController
        {
            get { return _linkedSerPtzController; }
            private set { Set(ref _linkedSerPtzController, value);}
        }

        public event EventHandler<PtzEventArgs> PtzStarted;
        public event EventHandler<PtzEventArgs> PtzStopped;

        /// <summary>
        /// Stays false until SwitchToPrimaryPtzController is first called; LoadPtzController does
        /// not touch it, even though loading makes the primary the active controller.
        /// </summary>
        public bool IsPrimaryControllerActive { get; private set; }

        /// <summary>
        /// The cell fills several roles here: PTZ target, mouse PTZ target, Tucson controller
        /// provider and element provider, while its zoom map view model serves as the viewport. The
        /// cast to ICanMousePtz throws if the cell does not implement it.
        /// </summary>
        public CellPtzHelper(VideoCellViewModelBase cell, VideoCellEnvironment viewModelEnvironment)
            : this(cell,
                   (ICanMousePtz)cell,
                   viewModelEnvironment.SecurityManager,
                   viewModelEnvironment.SchedulerFactory,
                   viewModelEnvironment.Clock,
                   viewModelEnvironment.ImmersivePtzOperationsFactory,
                   viewModelEnvironment.DigitalZoomNotificationManager,
                   cell,
                   cell,
                   cell.ZoomMapViewModel,
                   viewModelEnvironment.WorkspaceManager
            )
        {
        }

        public CellPtzHelper(ICanPtz ptzAble, ICanMousePtz mousePtzAble,
                             ISecurityManager securityManager, ISchedulerFactory schedulerFactory, IClock clock,
                             ImmersivePtzOperationsFactory opsFactory,
                             DigitalZoomNotificationManager digitalZoomNotificationManager,
                             IHaveTucsonController tucsonControllerProvider,
                             IHaveElement elementProvider,
                             IViewPort viewPort,
                             IWorkspaceManager workspaceManager)
        {
            _ptzAble = ptzAble;
            _mousePtzAble = mousePtzAble;
            _securityManager = securityManager;
            _schedulerFactory = schedulerFactory;
            _clock = clock;
            _opsFactory = opsFactory;
            _tucsonControllerProvider = tucsonControllerProvider;
            _elementProvider = elementProvider;
            _digitalZoomNotificationManager = digitalZoomNotificationManager;
            _viewPort = viewPort;
            PtzController = NullPtzController.Instance;
            _workspaceManager = workspaceManager;
        }

        /// <summary>
        /// Always centers through the primary controller, even while the secondary one is active.
        /// </summary>
        internal void CenterLinkedPtzCameras(System.Windows.Point point)
        {
            _primaryPtzController.Center(point);
        }

        /// <summary>
        /// Removes the old primary's event handlers and shuts it down before building the new one.
        /// Only the optical case replaces the secondary, shutting the old one first; for immersive,
        /// digital and unknown types the secondary stays as it was, initially the null controller.
        /// Afterwards the primary is always the active controller.
        /// </summary>
        public async Task LoadPtzController(ISerDataSource dataSource, ISerDataInterface dataInterface, bool useChannelToSendPtzCommands)
        {
            //unsink from PTZ events from existing PTZ controller
            UnlinkPrimaryPtzEventHandlers();
            _primaryPtzController.Shutdown();
            ISerPtzController linkedSerPtzController = null;

            //load new PTZ controller
            switch (dataSource.DeviceInfo.DeviceType)
            {
                case StreamingDeviceType.Optical:
                    _primaryPtzController = await LoadSerenityPtzController(dataSource, dataInterface, useChannelToSendPtzCommands);
                    _secondaryPtzController.Shutdown();
                    // The device type here is Optical, so LoadDigitalPtzController's Digital
                    // checks fail and this secondary always gets null focus and iris components.
                    _secondaryPtzController = LoadDigitalPtzController(dataSource);
                    break;

                case StreamingDeviceType.ImmersiveFourPtz:
                case StreamingDeviceType.ImmersiveOnePtz:
                case StreamingDeviceType.ImmersiveTwoPtz:
                    _primaryPtzController = await LoadImmersivePtzController(dataSource);
                    // Immersive sources also expose the data source's cached controller through
                    // SerPtzController; the optical case leaves the local null.
                    linkedSerPtzController = await dataSource.GetPtzControllerFromCache();
                    break;
                case StreamingDeviceType.Digital:
                    _primaryPtzController = LoadDigitalPtzController(dataSource);
                    break;
                default:
                    Log.Warn("Data Source had is of an unknown type " + dataSource.ID + ". This is not an expected value");
                    // An unknown device type still yields a controller object, so later commands
                    // never meet a null PtzController.
                    _primaryPtzController = new ErrorPtzController(_ptzAble, NullPtzController.Instance);
                    break;
            }

            // Both properties are set together at the end, so they always describe the same load.
            PtzController = _primaryPtzController;
            SerPtzController = linkedSerPtzController;
        }

        /// <summary>
        /// Only PTZ data sources switch; otherwise nothing changes. The current movement is stopped
        /// and awaited before the swap, so the outgoing controller is not left moving.
        /// </summary>
        public async Task SwitchToSecondaryPtzController(ISerDataSource dataSource)
        {
            if (dataSource.IsPTZ)
            {
                await Stop();
                PtzController = _secondaryPtzController;
                IsPrimaryControllerActive = false;
            }
        }

        public async Task SwitchToPrimaryPtzController(ISerDataSource dataSource)
        {
            // The flag is set before the PTZ check, so it becomes true even for a non-PTZ source
            // where no swap happens.
            IsPrimaryControllerActive = true;

            if (dataSource.IsPTZ)
            {
                await Stop();
                // Reset is started on the outgoing controller, normally the secondary, and is not
                // awaited, so the swap does not wait for it to finish.
                PtzController.Reset().RunAsync();
                PtzController = _primaryPtzController;
            }
        }

        /// <summary>
        /// Goes to whichever controller is active at the moment of the call.
        /// </summary>
        public Task Stop()
        {
            return PtzController.Stop();
        }

        public Task SwitchVideoToLowLatencyMode()
        {
            return SetLowLatencyMode(true);
        }

        public Task SwitchVideoToNormalLatencyMode()
        {
            return SetLowLatencyMode(false);
        }

        /// <summary>
        /// Does nothing when the cell has no Tucson controller. Any exception is logged at debug
        /// level and swallowed, so the returned task never faults.
        /// </summary>
        private async Task SetLowLatencyMode(bool isLowLatency)
        {
            try
            {
                var tucsonController = _tucsonControllerProvider.TucsonController;
                if (tucsonController != null)
                {
                    await tucsonController.PlaybackController.SetLowLatencyMode(isLowLatency);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        public Task GoToPtzHomePreset()
        {
            // The method group is bound to the controller that is active when this method is
            // called, so a switch during the await does not redirect the command.
            return DoPtz(PtzController.GoToHome);
        }

        public Task IncreaseFocus()
        {
            return DoPtz(PtzController.Focus.FocusIn);
        }

        public Task DecreaseFocus()
        {
            return DoPtz(PtzController.Focus.FocusOut);
        }

        public Task StopFocus()
        {
            return DoPtz(PtzController.Focus.Stop);
        }

        public Task CloseIris()
        {
            return DoPtz(PtzController.Iris.Close);
        }

        public Task OpenIris()
        {
            return DoPtz(PtzController.Iris.Open);
        }

        public Task StopIris()
        {
            return DoPtz(PtzController.Iris.Stop);
        }

        /// <summary>
        /// When the cell rejects the playback action, an already finished task is returned and
        /// nothing is sent.
        /// </summary>
        public Task ZoomInBegin()
        {
            if (!_mousePtzAble.OnPerformingUserPlaybackAction(UserPlaybackAction.PtzZoomingIn))
                return Task.FromResult(false);
            return DoPtzZoomBegin(PtzController.Zoom.ZoomIn);
        }

        public Task ZoomOutBegin()
        {
            if (!_mousePtzAble.OnPerformingUserPlaybackAction(UserPlaybackAction.PtzZoomingOut))
                return Task.FromResult(false);
            return DoPtzZoomBegin(PtzController.Zoom.ZoomOut);
        }

        /// <summary>
        /// If a zoom begin is still awaiting its command, the stop is recorded instead of sent.
        /// Example: ZoomInBegin starts, ZoomEnd arrives during its await and sets
        /// _sendStopAfterZoom; the begin's finally block then clears both flags and calls ZoomEnd
        /// again, which now reaches Stop.
        /// </summary>
        public Task ZoomEnd()
        {
            if (!_mousePtzAble.OnPerformingUserPlaybackAction(UserPlaybackAction.PtzZoomEnding))
                return Task.FromResult(false);
            if (_isZoomInProgress)
            {
                _sendStopAfterZoom = true;
                return Task.FromResult(false);
            }
            return DoPtz(PtzController.Stop);
        }

        /// <summary>
        /// True only while a zoom begin command is being awaited.
        /// </summary>
        private bool _isZoomInProgress;
        /// <summary>
        /// Records a ZoomEnd that arrived while a zoom begin was in progress.
        /// </summary>
        private bool _sendStopAfterZoom;

        /// <summary>
        /// The finally block runs even if the zoom command throws, so the in-progress flag is
        /// always cleared and a deferred stop is still sent. The flag is cleared before ZoomEnd is
        /// called so that call is not deferred again; it still passes through the cell's
        /// playback-action check.
        /// </summary>
        private async Task DoPtzZoomBegin(Func<Task> ptzAction)
        {
            _isZoomInProgress = true;
            try
            {
                await DoPtz(ptzAction);
            }
            finally
            {
                _isZoomInProgress = false;

                if (_sendStopAfterZoom)
                {
                    _sendStopAfterZoom = false;
                    await ZoomEnd();
                }
            }
        }

        /// <summary>
        /// When the cell does not report PTZ status, the action is skipped and the task completes.
        /// HTTP request failures are only logged, Serenity exceptions are handed to the cell, and
        /// any other exception reaches the caller.
        /// </summary>
        private async Task DoPtz(Func<Task> ptzAction)
        {
            if (_ptzAble.IsPtzStatus)
            {
                try
                {
                    await ptzAction();
                }
                catch (HttpRequestException hre)
                {
                    Log.DebugException(hre);
                }
                catch (SerenityException se)
                {
                    _ptzAble.OnException(se);
                }
            }
        }

        /// <summary>
        /// Builds the optical controller, fetches the data source's cached Serenity controller,
        /// initializes the first with the second and subscribes to its start and stop events. A
        /// missing cached controller or any exception yields an ErrorPtzController instead of a
        /// throw.
        /// </summary>
        private async Task<IPtzController> LoadSerenityPtzController(ISerDataSource dataSource,
                                                                            ISerDataInterface dataInterface,
                                                                            bool useChannelToSendPtz = false)
        {
            var provider = new SerenityPtzAdapterProvider(dataSource);

            var serenityPtzAdapter = (await provider.GetPtzAdapter()) as SerenityPtzAdapter;
            // The channel option applies only when the provider returns a SerenityPtzAdapter; for
            // any other adapter the cast yields null and this step is skipped.
            serenityPtzAdapter?.UseChannelToSendPtzCommands(useChannelToSendPtz);

            SerenityPtzController opticalPtzController;

            // WebRTC streams get the limited pan/tilt and joystick components, and the limited
            // pan/tilt component is built without the provider. Every other protocol gets the full
            // components, and the rest of the component set is the same in both branches.
            if (dataInterface.Protocol == StreamProtocol.Webrtc)
            {
                opticalPtzController = new SerenityPtzController(_ptzAble.Id,
                                                                 _schedulerFactory,
                                                                 provider,
                                                                 new LimitedPanTiltComponent(_ptzAble.Id),
                                                                 new FocusComponent(provider, _ptzAble.Id),
                                                                 new IrisComponent(provider, _ptzAble.Id),
                                                                 new LockComponent(provider, _ptzAble.Id, _schedulerFactory.GetUIScheduler(), _clock),
                                                                 new LimitedJoystickComponent(provider, _ptzAble.Id),
                                                                 new SerenityZoomComponent(provider, _ptzAble.Id, _schedulerFactory),
                                                                 new CenterComponent(provider, _ptzAble.Id),
                                                                 new PresetsAndPatternsComponent(provider));
            }
            else
            {
                opticalPtzController = new SerenityPtzController(_ptzAble.Id,
                                                                 _schedulerFactory,
                                                                 provider,
                                                                 new PanTiltComponent(provider, _ptzAble.Id),
                                                                 new FocusComponent(provider, _ptzAble.Id),
                                                                 new IrisComponent(provider, _ptzAble.Id),
                                                                 new LockComponent(provider, _ptzAble.Id, _schedulerFactory.GetUIScheduler(), _clock),
                                                                 new SerenityJoystickComponent(provider, _ptzAble.Id),
                                                                 new SerenityZoomComponent(provider, _ptzAble.Id, _schedulerFactory),
                                                                 new CenterComponent(provider, _ptzAble.Id),
                                                                 new PresetsAndPatternsComponent(provider));
            }

            try
            {
                /* 
                 * Switching from a data source that does NOT have a PTZ controller to one that does
                 * appears to be an edge case that only occurs in the Automation experience.
                 */
                _serPtzController = await dataSource.GetPtzControllerFromCache();

                if (_serPtzController == null)
                {
                    Log.DebugFormat1("Unable to get PTZ Controller from cache  data source: {0}", dataSource);
                    return new ErrorPtzController(_ptzAble, NullPtzController.Instance);
                }

                // Initialize needs the cached controller, so it runs only after the null check
                // above has passed.
                await opticalPtzController.Initialize(_serPtzController);

                if (_serPtzController == null)
                {
                    Log.DebugFormat1("Unable to initialize PTZ Controller from cache  data source: {0}", dataSource);
                    return new ErrorPtzController(_ptzAble, NullPtzController.Instance);                
                }
            
                // Rotation is applied after Initialize, and only when the video is rotated.
                if (_ptzAble.VideoRotation != VideoRotation.VideoRotationNone)
                {
                    opticalPtzController.Rotate(_ptzAble.VideoRotation);
                }

                //sink into PTZ events from new PTZ controller
                _serPtzController.PtzStarted += OnPtzStarted;
                _serPtzController.PtzStopped += OnPtzStopped;

                return opticalPtzController;
            }
            catch (AggregateException ae)
            {
                // For an AggregateException only the innermost base exception is logged.
                Log.WarnException("Could not get PTZ controller.", ae.GetBaseException());
                return new ErrorPtzController(_ptzAble, NullPtzController.Instance);
            }
            catch (Exception ex)
            {
                Log.WarnException("Could not get PTZ controller.", ex);
                return new ErrorPtzController(_ptzAble, NullPtzController.Instance);
            }
        }

        /// <summary>
        /// The cached Serenity controller from the last optical load, whose events this helper is
        /// subscribed to. Immersive and digital loads leave it unchanged.
        /// </summary>
        private ISerPtzController _serPtzController;
        /// <summary>
        /// Backing field of SerPtzController.
        /// </summary>
        private ISerPtzController _linkedSerPtzController;

        /// <summary>
        /// Subscribed to the cached Serenity controller in LoadSerenityPtzController. Re-raises its
        /// event with this helper as the sender, so listeners subscribe once here rather than to
        /// each loaded controller.
        /// </summary>
        private void OnPtzStarted(object sender, PtzEventArgs e)
        {
            PtzStarted?.Invoke(this, e);
        }

        private void OnPtzStopped(object sender, PtzEventArgs e)
        {
            PtzStopped?.Invoke(this, e);
        }

        /// <summary>
        /// Returns the null controller when the cell has no Tucson controller yet. Otherwise it
        /// waits for VideoAdded before building the adapter provider, which all components share;
        /// focus, iris and lock use null components.
        /// </summary>
        private async Task<IPtzController> LoadImmersivePtzController(ISerDataSource dataSource)
        {
			if (_tucsonControllerProvider.TucsonController == null)
			{
		        return NullPtzController.Instance;
			}
	        await _tucsonControllerProvider.TucsonController.VideoAdded;

            var immersivePtzAdapterProvider = new ImmersivePtzAdapterProvider(_tucsonControllerProvider, _opsFactory, dataSource, _ptzAble.LinkedPtzOperations);

            // The split-cell component gets a flag that is true only for two-PTZ devices, plus the
            // initial layout parsed from the user preference string. Enum.Parse throws an
            // ArgumentException if that string is not a CellLayout name.
            return new ImmersivePtzController(_ptzAble.Id,
                                              _schedulerFactory,
                                              immersivePtzAdapterProvider,
                                              new PanTiltComponent(immersivePtzAdapterProvider, _ptzAble.Id),
                                              new NullFocusComponent(),
                                              new NullIrisComponent(),
                                              new NullLockComponent(),
                                              new ImmersiveJoystickComponent(immersivePtzAdapterProvider, _ptzAble.Id, _schedulerFactory),
                                              new ImmersiveZoomComponent(immersivePtzAdapterProvider, _ptzAble.Id, _schedulerFactory, _mousePtzAble, _opsFactory),
                                              new ImmersiveSplitCellComponent(immersivePtzAdapterProvider, _ptzAble.Id, _mousePtzAble, _opsFactory, dataSource.DeviceInfo.DeviceType == StreamingDeviceType.ImmersiveTwoPtz, (CellLayout)(Enum.Parse(typeof(CellLayout), _workspaceManager.UserPreferences.InitialImmersiveCellLayout))),
                                              new CenterComponent(immersivePtzAdapterProvider, _ptzAble.Id),
                                              new ImmersiveDragComponent(immersivePtzAdapterProvider, _ptzAble.Id, _mousePtzAble, _opsFactory),
                                              _tucsonControllerProvider,
                                              _opsFactory,
                                              new PresetsAndPatternsComponent(immersivePtzAdapterProvider));
        }

        /// <summary>
        /// Focus and iris get real components only for Digital devices whose embedded controller
        /// reports vfocus or viris limits; otherwise null components are used. One provider is
        /// created lazily and shared. With vfocus set and viris missing, one provider serves
        /// FocusComponent and iris gets NullIrisComponent; with both set, the provider made for
        /// focus is reused for iris.
        /// </summary>
        private IPtzController LoadDigitalPtzController(ISerDataSource dataSource)
        {

            IFocusComponent focusComponent = null;
            IIrisComponent irisComponent = null;
            SerenityPtzAdapterProvider provider = null;

            if (dataSource.EmbeddedPtzController?.Limits?.vfocus != null && dataSource.DeviceInfo?.DeviceType == StreamingDeviceType.Digital)
            {
                provider = new SerenityPtzAdapterProvider(dataSource);
                focusComponent = new FocusComponent(provider, _ptzAble.Id);
            }
            else
            {
                focusComponent = new NullFocusComponent();
            }

            if (dataSource.EmbeddedPtzController?.Limits?.viris != null && dataSource.DeviceInfo?.DeviceType == StreamingDeviceType.Digital)
            {
                if (provider == null)
                {
                    provider = new SerenityPtzAdapterProvider(dataSource);
                }
                irisComponent = new IrisComponent(provider, _ptzAble.Id);
            } 
            else
            {
                irisComponent = new NullIrisComponent();
            }


            return new DigitalPtzController(_elementProvider,
                                            _schedulerFactory,
                                            _ptzAble.Id,
                                            _digitalZoomNotificationManager,
                                            _viewPort,
                                            focusComponent,
                                            irisComponent);
        }

        /// <summary>
        /// Does nothing until an optical load has stored a cached controller.
        /// </summary>
        private void UnlinkPrimaryPtzEventHandlers()
        {
            if (_serPtzController != null)
            {
                _serPtzController.PtzStarted -= OnPtzStarted;
                _serPtzController.PtzStopped -= OnPtzStopped;
            }
        }

        /// <summary>
        /// Shuts down both controllers and replaces them, and the active one, with the null
        /// controller, so later calls reach the null controller rather than a shut-down one.
        /// _serPtzController is cleared last, after its handlers are removed.
        /// </summary>
        public void Dispose()
        {
            //unsink from PTZ events
            UnlinkPrimaryPtzEventHandlers();
            _primaryPtzController.Shutdown();
            _primaryPtzController = NullPtzController.Instance;

            _secondaryPtzController.Shutdown();
            _secondaryPtzController = NullPtzController.Instance;

            PtzController = NullPtzController.Instance;

            _serPtzController = null;
        }

        /// <summary>
        /// Supplies the cell id given to every component, the PTZ-status gate in DoPtz, the
        /// exception sink and the video rotation.
        /// </summary>
        private readonly ICanPtz _ptzAble;
        private readonly ICanMousePtz _mousePtzAble;
        private readonly ISecurityManager _securityManager;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ISchedulerFactory _schedulerFactory;
        private readonly IClock _clock;
        private readonly ImmersivePtzOperationsFactory _opsFactory;
        private readonly IHaveTucsonController _tucsonControllerProvider;
        private readonly IHaveElement _elementProvider;
        private readonly DigitalZoomNotificationManager _digitalZoomNotificationManager;
        private readonly IViewPort _viewPort;
    }

}
