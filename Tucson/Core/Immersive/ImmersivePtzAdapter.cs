// Stand-in for the video engine's PTZ of panoramic video: a plain replacement that lets the client's code run.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Functional.Option;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Interfaces.Units;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Steers the view of a panoramic (immersive) video the way a PTZ camera is steered: joystick
    /// velocities move the steerable view a step, presets come from the server. The view is
    /// digital, so it cannot be locked.
    /// </summary>
    public class ImmersivePtzAdapter : IPtzAdapter
    {
        /// <summary>
        /// A full-scale velocity moves pan or tilt by 0.1 per call, a fortieth of the -2..2 range.
        /// </summary>
        private const double PAN_TILT_STEP = 0.1;
        /// <summary>
        /// Each call multiplies or divides the zoom by 1.25: from 1, two steps in give 1.5625.
        /// </summary>
        private const double ZOOM_STEP = 1.25;

        private readonly IHaveTucsonController _provider;
        private readonly ILimit _panLimit;
        private readonly ILimit _tiltLimit;
        private readonly ImmersivePtzOperationsFactory _operationsFactory;
        private readonly IPresetProvider _presetProvider;

        public ImmersivePtzAdapter(IHaveTucsonController provider, ILimit panLimit, ILimit tiltLimit,
            ImmersivePtzOperationsFactory operationsFactory, IPresetProvider presetProvider, ILinkedPtzOperations linkedPtzs)
        {
            _provider = provider;
            _panLimit = panLimit;
            _tiltLimit = tiltLimit;
            _operationsFactory = operationsFactory;
            _presetProvider = presetProvider;
            LinkedPtzOperations = linkedPtzs;
            // Velocities follow the given pan and tilt limits; only the sign of a zoom velocity
            // counts, hence -1..1; absolute zoom is the view's 1..8.
            Limits = new SerPtzLimits
            {
                VX = new SerLimit { Minimum = panLimit.Minimum, Maximum = panLimit.Maximum },
                VY = new SerLimit { Minimum = tiltLimit.Minimum, Maximum = tiltLimit.Maximum },
                VZ = new SerLimit { Minimum = -1, Maximum = 1 },
                Z = new SerLimit { Minimum = ImmersiveView.MIN_ZOOM, Maximum = ImmersiveView.MAX_ZOOM }
            };
        }

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public ILinkedPtzOperations LinkedPtzOperations { get; }

        public bool IsConnected { get; private set; }

        public ILimits Limits { get; }

        /// <summary>
        /// Presets are known by name, so there is no index range.
        /// </summary>
        public ILimit PresetIndexRange => null;

        /// <summary>
        /// Zoom as a whole number, by Math.Round (halves go to the even number): 2.4 gives 2, 2.5
        /// gives 2, 3.5 gives 4. Null while no immersive view is shown.
        /// </summary>
        public int? Z => View == null ? (int?)null : (int)Math.Round(View.Zoom);

        public bool IsClickToCenterAvailable => true;

        public bool IsRefreshPresetsAndPatternsAvailable => false;

        public bool IsZoomToBoxAvailable => false;

        public bool CanLock => false;

        /// <summary>
        /// Only a TucsonController gives the view; any other controller, or none, gives null.
        /// Looked up anew on every access.
        /// </summary>
        private ImmersiveView View => (_provider?.TucsonController as TucsonController)?.ImmersiveView;

        /// <summary>
        /// Commands go straight to the view, so there is no channel to open, use or close.
        /// </summary>
        public void UseChannelToSendPtzCommands(bool useChannel)
        {
        }

        public void StartSendingChannel()
        {
        }

        public void CloseSendingChannel()
        {
        }

        /// <summary>
        /// Moves the steerable view one step in the direction of the velocities (scaled to their
        /// limits); a positive zoom zooms in a step, a negative one out.
        /// </summary>
        public Task PTZ(int? vx = null, int? vy = null, int? vz = null, int? xOffset = null, int? yOffset = null, int? zOffset = null)
        {
            // Read once, so the check and the values below come from one lookup.
            ImmersiveView view = View;
            if (view == null)
            {
                return Task.CompletedTask;
            }

            double newZoom = view.Zoom;
            // A null vz compares false both ways, so the zoom stays as it is.
            if (vz > 0)
            {
                newZoom *= ZOOM_STEP;
            }
            else if (vz < 0)
            {
                newZoom /= ZOOM_STEP;
            }

            using (IImmersivePtzOperations operations = _operationsFactory.Get(_provider))
            {
                // A velocity of 0 or null leaves that axis; the view clamps the results. E.g. from
                // pan 1.95 a full-scale vx asks 2.05 and lands at 2.
                return operations.SetAbsoluteCoords(
                    view.Pan + Scale(vx, _panLimit) * PAN_TILT_STEP,
                    view.Tilt + Scale(vy, _tiltLimit) * PAN_TILT_STEP,
                    newZoom,
                    SubCell.PtzableView);
            }
        }

        /// <summary>
        /// Any absolute pan, tilt or zoom wins: the view moves there, the missing ones kept as they
        /// are. Otherwise the velocities apply. Focus and iris have no effect on a digital view.
        /// </summary>
        public Task PTZ(int? pan, int? tilt, int? zoom, int? panVelocity, int? tiltVelocity, int? zoomVelocity,
            int? focusClose, int? focus, int? openIris, int? closeIris)
        {
            if (pan.HasValue || tilt.HasValue || zoom.HasValue)
            {
                ImmersiveView view = View;
                if (view == null)
                {
                    return Task.CompletedTask;
                }

                using (IImmersivePtzOperations operations = _operationsFactory.Get(_provider))
                {
                    return operations.SetAbsoluteCoords(pan ?? view.Pan, tilt ?? view.Tilt, zoom ?? view.Zoom, SubCell.PtzableView);
                }
            }

            return PTZ(panVelocity, tiltVelocity, zoomVelocity);
        }

        public Task Center(Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.Everywhere, Action displayIndicatorAction = null)
        {
            return Center(pointPercents, 0, mode, displayIndicatorAction);
        }

        /// <summary>
        /// Turns the steerable view to the point of it (in fractions of the view).
        /// </summary>
        public async Task Center(Point pointPercents, int rotation, CenterOnPointMode mode = CenterOnPointMode.Everywhere, Action displayIndicatorAction = null)
        {
            using (IImmersivePtzOperations operations = _operationsFactory.Get(_provider))
            {
                // A point of the steerable view becomes absolute pan and tilt; None leaves the
                // view where it is and shows no indicator.
                Option<Point> target = await operations.GetAbsoluteCoordsFromCellCoords(pointPercents.X, pointPercents.Y, SubCell.PtzableView);
                if (target.HasValue)
                {
                    // IgnoreZoom keeps the zoom: centering only pans and tilts.
                    await operations.SetAbsoluteCoords(target.Value.X, target.Value.Y, Coordinates.IgnoreZoom, SubCell.PtzableView);
                    // The indicator is shown only after the view was turned.
                    displayIndicatorAction?.Invoke();
                }
            }
        }

        /// <summary>
        /// IsZoomToBoxAvailable is false, so there is nothing to do.
        /// </summary>
        public Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation)
        {
            return Task.CompletedTask;
        }

        public Task ZoomAbsolute(int z)
        {
            ImmersiveView view = View;
            if (view == null)
            {
                return Task.CompletedTask;
            }

            using (IImmersivePtzOperations operations = _operationsFactory.Get(_provider))
            {
                // z is the absolute zoom, which the view clamps to 1..8; pan and tilt stay.
                return operations.SetAbsoluteCoords(view.Pan, view.Tilt, z, SubCell.PtzableView);
            }
        }

        /// <summary>
        /// A digital view has no iris or focus.
        /// </summary>
        public Task Iris(int? irisAbsolute, int? irisVelocity)
        {
            return Task.CompletedTask;
        }

        public Task Focus(int? focusAbsolute, int? focusVelocity)
        {
            return Task.CompletedTask;
        }

        public Task<ISet<IPreset>> GetPtzPresetsAsync()
        {
            // Without a preset provider every preset call answers an empty set, false or a
            // completed task.
            return _presetProvider?.GetPtzPresetsAsync() ?? Task.FromResult<ISet<IPreset>>(new HashSet<IPreset>());
        }

        public Task<bool> HasAddDigitalPresetPermission()
        {
            return _presetProvider?.HasAddDigitalPresetPermission() ?? Task.FromResult(false);
        }

        public Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description = null)
        {
            return _presetProvider?.AddDigitalPreset(name, x, y, z, description) ?? Task.FromResult(false);
        }

        public Task<bool> HasAddPresetPermission()
        {
            return _presetProvider?.HasAddPresetPermission() ?? Task.FromResult(false);
        }

        public Task<bool> AddPreset(int index)
        {
            return _presetProvider?.AddPreset(index) ?? Task.FromResult(false);
        }

        public Task<bool> HasTriggerPresetPermission()
        {
            return _presetProvider?.HasTriggerPresetPermission() ?? Task.FromResult(false);
        }

        public Task TriggerPreset(int index)
        {
            return _presetProvider?.TriggerPreset(index) ?? Task.CompletedTask;
        }

        /// <summary>
        /// A digital view runs no patterns.
        /// </summary>
        public Task<ISet<IPreset>> GetPtzPatternsAsync()
        {
            return Task.FromResult<ISet<IPreset>>(new HashSet<IPreset>());
        }

        public Task<bool> HaltPatterns()
        {
            return Task.FromResult(false);
        }

        public Task RefreshPresetsAndPatterns()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// There is no link to make: connecting only sets the state and raises the event, as
        /// disconnecting does.
        /// </summary>
        public Task Connect()
        {
            IsConnected = true;
            Connected?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task Disconnect()
        {
            IsConnected = false;
            Disconnected?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task Lock(TimeSpan? expireTime)
        {
            return Task.CompletedTask;
        }

        public Task Unlock()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// CanLock is false, so the view is never reported as locked.
        /// </summary>
        public Task<ILockState> GetLockState()
        {
            return Task.FromResult<ILockState>(new NotLocked());
        }

        /// <summary>
        /// The velocity as a fraction (-1..1) of the largest one allowed.
        /// </summary>
        private static double Scale(int? velocity, ILimit limit)
        {
            // A null or zero velocity means no move on that axis.
            if (!velocity.HasValue || velocity.Value == 0)
            {
                return 0;
            }

            // The larger magnitude of the two limits counts as full speed: with limits -100..100,
            // velocity 50 gives 0.5 and 150 is capped at 1.
            double maximum = Math.Max(Math.Abs(limit.Minimum), Math.Abs(limit.Maximum));
            // With both limits 0, only the sign counts, as a full step.
            return maximum > 0 ? Math.Max(-1, Math.Min(1, velocity.Value / maximum)) : Math.Sign(velocity.Value);
        }

        private class NotLocked : ILockState
        {
            public bool IsLocked => false;

            public bool IsLockedByCurrentUser => false;
        }
    }
}
