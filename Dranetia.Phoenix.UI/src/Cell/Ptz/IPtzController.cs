using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using System;
using Functional.Option;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    /// <summary>
    /// Represents a single instance of an Ptz State. It is used to send commands to an ONVIF device associtate with the underlying ISerPtzController.
    /// It will coordinate with a single ISerPtzController such that its state is synchronized with other Ptz clients.
    /// It supports separate asynchronous execution of pan, zoom, etc, subcommands such that users are free to control both pan and zoom at the same time.
    /// Users should never call an ISerPtzController directly and a separate IPtzController instance for each camera in Live mode. An instance has little overhead.
    /// It also supports mapping control with points either in percentages or in ONVIF Velocity. (Velocity is the most common ONVIF representation, https://en.wikipedia.org/wiki/Velocity)
    /// </summary>
    public interface IPtzController : IPtzControllerBase
    {
        /// <summary>
        /// A subcomponent of Ptz that supports relative pan and tilt movements.
        /// </summary>
        IPanTiltComponent PanTilt { get;  }

        /// <summary>
        /// A subcomponent of Ptz that supports relative focus in and out movements.
        /// </summary>
        IFocusComponent Focus { get; }

        /// <summary>
        /// A subcomponent of Ptz that supports relative iris open and close movements.
        /// </summary>
        IIrisComponent Iris { get; }

        /// <summary>
        /// A subcomponent of Ptz that supports ptz locking to provide exclusive ptz control between compatible clients.
        /// </summary>
        ILockComponent Lock { get; }

        /// <summary>
        /// A subcomponent of Ptz that supports relative zoom in and out movements.
        /// </summary>
        IZoomComponent Zoom { get; }

        /// <summary>
        /// A subcomponent of Ptz that supports split cell ptz.
        /// </summary>
        ISplitCellComponent SplitCell { get; }

        /// <summary>
        /// A subcomponent of Ptz that supports relative drag to center ptz.
        /// </summary>
        IDragComponent Drag { get; }

        /// <summary>
        /// A subcomponent of Ptz that supports ptz presets and patterns.
        /// </summary>
        IPresetsAndPatternsComponent PresetsAndPatterns { get; }

        /// <summary>
        /// Initializes the camera to by Ptz enabled.
        /// </summary>
        Task<bool> Initialize();

        /// <summary>
        /// Sends a command the Ptz camera to go to its home position.
        /// </summary>
        Task GoToHome();

        /// <summary>
        /// Sends a command to the Ptz camera to go to its preset with the given index.
        /// </summary>
        Task GoToPreset(int index);

        /// <summary>
        /// Sends a command to the Ptz camera to center on the given point.
        /// </summary>
        Task Center(Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.Auto, Action displayIndicatorAction = null);

        /// <summary>
        /// Sends a command to the Ptz camera to stop any movement.
        /// </summary>
        Task Stop();

        /// <summary>
        /// States whether or not the click to center operation is available for this camera. Some ONVIF camera support brief PTZ command and can support this operation.
        /// </summary>
        bool IsClickToCenterAvailable { get;  }

        /// <summary>
        /// States whether to a stop command should be sent on exiting ptz (ex: mouse up)
        /// </summary>
        bool ShouldSendStopOnExit { get; set; }

        /// <summary>
        /// Stops any timers associated with command execution.
        /// </summary>
        void StopTimers();

        /// <summary>
        /// Shutdown ends the controller for good, while Reset returns it to a starting state for
        /// reuse.
        /// </summary>
        Task Shutdown();

        Task Reset();

        /// <summary>
        /// Rotation must follow the displayed video so that screen directions map to the right
        /// camera moves.
        /// </summary>
        void Rotate(VideoRotation rotation);

        /// <summary>
        /// Saves and restores PTZ state, such as when a cell is handed to another view.
        /// </summary>
        void RestorePtzState(ISerPtzState ptzState);
        ISerPtzState GetPtzState();
        Task<ISerPtzState> GetPtzStateAsync();

        /// <summary>
        /// Activate and deactivate follow whether the cell is the active PTZ target.
        /// </summary>
        void OnActivate();

        void OnDeactivate();

        /// <summary>
        /// Immersive cameras only: position indicator and cell layout; GetImmersiveCellLayout
        /// returns None when no layout is known.
        /// </summary>
        Task SetImmersivePositionIndicator(bool show);
        Task<bool> SetImmersiveCellLayout(CellLayout layout);
        Task<Option<CellLayout>> GetImmersiveCellLayout();
        event EventHandler<ImmersiveCellLayoutChangedEventArgs> ImmersiveCellLayoutChanged;
        bool IsImmersiveDividerDynamic { get; }
        /// <summary>
        /// Applies PTZ updates; a null argument leaves that value unchanged.
        /// </summary>
        void HandlePtzChanges(int? x, int? y, int? z, double? cropWidth, double? cropHeight);
    }
}
