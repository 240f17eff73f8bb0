/*
 * Implements IPtzController with members that do nothing. Every task completes at once, Initialize
 * reports false, the state getters return null, and the layout getter returns an empty Option. The
 * constructor fills each component property with a matching do-nothing component, so callers can
 * reach PanTilt, Zoom and the rest without null checks. The static constructor creates one shared
 * instance, and the public constructor still allows separate instances or subclasses. PanTilt,
 * Zoom, Stop, Reset, HandleJoystickData, OnActivate and OnDeactivate are virtual, so a subclass
 * can replace just those behaviours.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Functional.Option;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    /// <inheritdoc />
    /// <summary>
    /// Null Ptz Controller with static instance and implements a Null Pattern.
    /// </summary>
    /// <remarks>Useful in HeadEnd Cell contexts or when an IPtzController instance is required but a physical PTZ camera isn't available or isn't required
    /// </remarks>
    public class NullPtzController : IPtzController
    {
        /// <summary>
        /// Shared instance set once during type initialization; readonly, so it cannot be replaced
        /// afterwards.
        /// </summary>
        public static readonly NullPtzController Instance;
        /// <summary>
        /// Virtual and getter-only: a subclass can override it to expose a different pan/tilt
        /// component, while the base value comes only from the constructor.
        /// </summary>
        public virtual IPanTiltComponent PanTilt { get; }
        public IFocusComponent Focus { get; }
        public IIrisComponent Iris { get; }
        public ILockComponent Lock { get; }
        public virtual IZoomComponent Zoom { get; }
        public ISplitCellComponent SplitCell { get; }
        public IDragComponent Drag { get; }
        public IPresetsAndPatternsComponent PresetsAndPatterns { get; }

        /// <summary>
        /// Runs once before the type is first used, so Instance is already assigned whenever it is
        /// read.
        /// </summary>
        static NullPtzController()
        {
            Instance = new NullPtzController();
        }

        /// <summary>
        /// Each instance builds its own component objects rather than sharing those held by
        /// Instance.
        /// </summary>
        public NullPtzController()
        {
            // Writes the auto-property backing field directly, so a subclass overriding PanTilt or
            // Zoom does not change what is stored here.
            PanTilt = new NullPanTiltComponent();
            Focus = new NullFocusComponent();
            Iris = new NullIrisComponent();
            Lock = new NullLockComponent();
            Zoom = new NullZoomComponent();
            SplitCell = new NullSplitCellComponent();
            Drag = new NullDragComponent();
            PresetsAndPatterns = new NullPresetsAndPatternsComponent();
        }

        /// <inheritdoc/>
        public Task<bool> Initialize() => Task.FromResult(false);

        /// <inheritdoc/>
        public Task GoToHome() => Task.CompletedTask;

        /// <inheritdoc/>
        public Task Center(Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.AlwaysZoom, Action displayIndicatorAction = null) => Task.CompletedTask;
        
        /// <inheritdoc/>
        public virtual Task Stop() => Task.CompletedTask;

        /// <inheritdoc/>
        public bool IsClickToCenterAvailable => false;

        /// <inheritdoc/>
        public bool ShouldSendStopOnExit { get { return false; } set { } }

        /// <inheritdoc/>
        public void StopTimers()
        {
        }

        /// <inheritdoc/>
        public Task Shutdown() => Task.CompletedTask;

        /// <inheritdoc/>
        public virtual Task Reset() => Task.CompletedTask;

        /// <inheritdoc/>
        public void Rotate(VideoRotation rotation)
        {
        }

        /// <inheritdoc/>
        public virtual Task HandleJoystickData(int x, int y, int z, int u) => Task.CompletedTask;

        /// <inheritdoc/>
        public void RestorePtzState(ISerPtzState ptzState)
        {
        }

        /// <inheritdoc/>
        public ISerPtzState GetPtzState() => null;

        /// <inheritdoc/>
        public Task<ISerPtzState> GetPtzStateAsync() => Task.FromResult<ISerPtzState>(null);

        /// <inheritdoc/>
        public virtual void OnActivate() { }

        /// <inheritdoc/>
        public virtual void OnDeactivate() { }

        /// <inheritdoc/>
        public Task GoToPreset(int index) => Task.CompletedTask;

        /// <inheritdoc/>
        public Task SetImmersivePositionIndicator(bool show) => Task.CompletedTask;

        /// <inheritdoc/>
        public Task<bool> SetImmersiveCellLayout(CellLayout layout) =>  Task.FromResult(true);

        /// <inheritdoc/>
        public Task<Option<CellLayout>> GetImmersiveCellLayout() => Task.FromResult(Option<CellLayout>.None);

        /// <inheritdoc/>
        public event EventHandler<ImmersiveCellLayoutChangedEventArgs> ImmersiveCellLayoutChanged { add { } remove { } }

        /// <inheritdoc/>
        public bool IsImmersiveDividerDynamic => false;

        /// <inheritdoc/>
        public void HandlePtzChanges(int? x, int? y, int? z, double? cropWidth, double? cropHeight)
        {
        }
    }
}
