using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;

using Functional.Option;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    public class DigitalPtzController : IPtzController
    {
        /// <summary>
        /// Passed to DigitalZoomComponent when the caller does not give its own zoom step.
        /// </summary>
        private const double DEFAULT_ZOOM_STEP = 0.15;

        /// <summary>
        /// Handed to every component built in the constructor, and also read here by Center,
        /// RestorePtzState, GetPtzState and HandlePtzChanges, so they all work on one crop.
        /// </summary>
        private readonly DigitalPtzContext _context;

        /// <summary>
        /// Not exposed as a property; only Center and RestorePtzState use it to move the crop.
        /// </summary>
        private readonly DigitalCropBoundsComponent _cropComponent;

        public DigitalPtzController(
            IHaveElement elementProvider,
            ISchedulerFactory schedulerFactory,
            Guid parentCellId,
            DigitalZoomNotificationManager digitalZoomNotificationManager,
            IViewPort viewPort,
            IFocusComponent focusComponent,
            IIrisComponent irisComponent,
            double zoomStep = DEFAULT_ZOOM_STEP)
        {
            ParentCellId = parentCellId;

            _context = new DigitalPtzContext(elementProvider, viewPort);
            // The scheduler is fetched once, and the same instance goes to all five digital
            // components.
            IScheduler scheduler = schedulerFactory.GetUIScheduler();
            _cropComponent = new DigitalCropBoundsComponent(
                _context,
                scheduler,
                parentCellId,
                digitalZoomNotificationManager);
            PanTilt = new DigitalPanTiltComponent(
                _context,
                scheduler,
                parentCellId,
                digitalZoomNotificationManager);
            Zoom = new DigitalZoomComponent(
                _context,
                scheduler,
                parentCellId,
                digitalZoomNotificationManager,
                zoomStep);
            // The joystick component also receives the Zoom instance created just above, so Zoom
            // must be built first.
            JoystickComponent = new DigitalJoystickComponent(
                _context,
                Zoom,
                scheduler,
                parentCellId,
                digitalZoomNotificationManager);
            // These come from the caller unchecked, and Stop calls Stop on both of them.
            Focus = focusComponent;
            Iris = irisComponent;
            Lock = new NullLockComponent();
            SplitCell = new AlwaysInPtzViewSplitCellComponent();
            Drag = new DigitalDragComponent(
                _context,
                scheduler,
                parentCellId,
                digitalZoomNotificationManager);
            PresetsAndPatterns = new NullPresetsAndPatternsComponent();
        }

        public IPanTiltComponent PanTilt { get; }

        public IFocusComponent Focus { get; }

        public IIrisComponent Iris { get; }

        public ILockComponent Lock { get; }

        public IZoomComponent Zoom { get; }

        public ISplitCellComponent SplitCell { get; }

        public IDragComponent Drag { get; }

        protected IJoystickComponent JoystickComponent { get; }

        public IPresetsAndPatternsComponent PresetsAndPatterns { get; }

        #region IPtzController

        public Guid ParentCellId { get; }

        public bool IsClickToCenterAvailable => true;

        public virtual bool IsZoomToBoxAvailable => false;

        /// <summary>
        /// The setter discards its value, so this always reads true.
        /// </summary>
        public bool ShouldSendStopOnExit { get => true; set { } }

        /// <summary>
        /// The adapter argument is ignored because digital PTZ moves no hardware; initialization is
        /// only a viewport reset.
        /// </summary>
        public Task<bool> Initialize(IPtzAdapter ptzController)
        {
            return Initialize();
        }

        public async Task<bool> Initialize()
        {
            await Reset();
            return true;
        }

        public Task GoToHome()
        {
            return Reset();
        }

        /// <summary>
        /// The preset index is ignored; every preset simply returns the view to the uncropped home
        /// state.
        /// </summary>
        public Task GoToPreset(int index)
        {
            return Reset();
        }

        public Task Center(
            Point pointPercents,
            CenterOnPointMode mode = CenterOnPointMode.CenterOnSceenCenter,
            Action displayIndicatorAction = null)
        {
            // The point is given in percent of the current crop and is turned into full-frame
            // coordinates, e.g. crop X=0.2, Width=0.5 and point X=0.5 gives 0.2+0.25=0.45.
            double cropPointX = (pointPercents.X * _context.ViewPort.CropBounds.Width)
                                + _context.ViewPort.CropBounds.X;
            double cropPointY = (pointPercents.Y * _context.ViewPort.CropBounds.Height)
                                + _context.ViewPort.CropBounds.Y;
            var cropPoint = new Point(cropPointX, cropPointY);
            _cropComponent.UpdateCropBounds(cropPoint);
            return Task.CompletedTask;
        }

        public void StopTimers()
        {
            Stop();
        }

        /// <summary>
        /// Stops pan/tilt, focus, iris and zoom in that order and completes at once; it does not
        /// wait for the components.
        /// </summary>
        public Task Stop()
        {
            PanTilt.Stop();
            Focus.Stop();
            Iris.Stop();
            Zoom.Stop();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The viewport reset is awaited before the components are stopped.
        /// </summary>
        public async Task Shutdown()
        {
            await Reset();
            await Stop();
        }

        public Task Reset()
        {
            return _context.ViewPort.Reset();
        }

        public void RefreshBounds()
        {

            // OnUpdateRequested runs on the Visual's dispatcher thread and is marshalled there
            // when the caller is on another thread.
            DispatchHelper.DispatchIfNeeded(_context.Video.Visual, () => _context.Video.OnUpdateRequested(this));
        }

        public void Rotate(VideoRotation rotation) { }

        public Task HandleJoystickData(int x, int y, int z, int u)
        {
            return JoystickComponent.HandleJoystickData(x, y, z, u);
        }

        public void RestorePtzState(ISerPtzState ptzState)
        {
            // A missing state, or a resolution with zero or negative size, leaves the current view
            // untouched.
            if (ptzState == null ||
                ptzState.VideoResolution.Width <= 0 || ptzState.VideoResolution.Height <= 0)
            {
                return;
            }
            // Resolution and zoom percentage are stored before the crop is updated, so the crop
            // component sees the restored values, and the bounds are refreshed afterwards.
            _context.VideoResolution = ptzState.VideoResolution;
            _context.CurrentZoomPercentage = ptzState.ZoomPercentage;
            _cropComponent.UpdateCropBounds(ptzState.CropBounds);
            RefreshBounds();
        }

        public ISerPtzState GetPtzState()
        {
            if ( _context == null || _context.ViewPort == null )
            {
                return null;
            }
            // Snapshots the zoom percentage, the current crop rectangle and the resolution.
            return new SerPtzState(_context.CurrentZoomPercentage, _context.ViewPort.CropBounds, _context.VideoResolution);
        }

        public Task<ISerPtzState> GetPtzStateAsync()
        {
            return Task.FromResult(GetPtzState());
        }

        public void OnActivate() { }

        public void OnDeactivate()
        {
            // The returned task is not awaited, so deactivation does not wait for the reset to
            // finish.
            Reset();
        }

        /// <summary>
        /// The immersive members below are no-ops: no indicator, no layout, the layout event never
        /// fires and the divider is never dynamic.
        /// </summary>
        public Task SetImmersivePositionIndicator(bool show)
        {
            return Task.CompletedTask;
        }

        public Task<bool> SetImmersiveCellLayout(CellLayout layout)
        {
            return Task.FromResult(true);
        }

        public Task<Option<CellLayout>> GetImmersiveCellLayout()
        {
            return Task.FromResult(Option<CellLayout>.None);
        }

        public event EventHandler<ImmersiveCellLayoutChangedEventArgs> ImmersiveCellLayoutChanged
        {
            add { }

            remove { }
        }

        public bool IsImmersiveDividerDynamic => false;

        #endregion IPtzController

        /// <summary>
        /// Applies a position pushed from elsewhere: x, y and z arrive as integers scaled by
        /// 100000, width and height as fractions, and any null value keeps the viewport's current
        /// one.
        /// </summary>
        public async void HandlePtzChanges(
            int? x,
            int? y,
            int? z,
            double? cropWidth,
            double? cropHeight)
        {
            // When all five values are null, this is treated as a request to return to the full,
            // unzoomed view.
            if (!x.HasValue && !y.HasValue && !cropWidth.HasValue && !cropHeight.HasValue && !z.HasValue)
            {
                await _context.ViewPort.Reset();
            }
            else
            {
                // For example, x=25000 gives a crop left edge of 0.25 and z=150000 gives a zoom
                // level of 1.5.
                double cropPointX = x.HasValue ? x.Value / 100000.0 : _context.ViewPort.CropBounds.X;
                double cropPointY = y.HasValue ? y.Value / 100000.0 : _context.ViewPort.CropBounds.Y;
                double zoom = z.HasValue ? z.Value / 100000.0 : _context.ViewPort.ZoomLevel;
                double width = cropWidth ?? _context.ViewPort.CropBounds.Width;
                double height = cropHeight ?? _context.ViewPort.CropBounds.Height;

                // Origin and size must each lie in 0..1, but zoom is not range-checked.
                if (cropPointX < 0 || cropPointX > 1 || cropPointY < 0 || cropPointY > 1 || width < 0 || width > 1
                    || height < 0 || height > 1)
                {
                    // Invalid input is logged and dropped, and the viewport keeps its previous
                    // bounds.
                    Log.Error(
                        $"Illegal digital cropping properties were sent to cell({ParentCellId}).");
                    return;
                }

                var cropBounds = new Rect(cropPointX, cropPointY, width, height);

                // Crop private set only updates the viewport without adjusting the Pan or Tilt values
                _context.ViewPort.CropBounds = cropBounds;

                // ZoomLevel private set only updates the viewport without adjusting the Pan Tilt values
                _context.ViewPort.ZoomLevel = zoom;
            }
        }
    }
}
