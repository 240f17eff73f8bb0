/*
 * Gives a digital PTZ cell joystick control. Raw axis values go to a nested handler that runs the
 * pan, tilt and zoom rules of DigitalJoystickDataHandlerBase. The handler's hooks route center
 * reads, crop updates and Stop back to this component and zoom steps to the injected zoom
 * component. Rotation always reads None.
 */
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    public class DigitalJoystickComponent : DigitalComponentBase, IJoystickComponent {

        private readonly IZoomComponent _zoom;
        private readonly DigitalJoystickDataHandler _digitalJoystickDataHandler;

        public DigitalJoystickComponent(DigitalPtzContext context, IZoomComponent zoom, IScheduler scheduler, System.Guid parentCellId,
            DigitalZoomNotificationManager digitalZoomNotificationManager)
            : base(context, scheduler, parentCellId, digitalZoomNotificationManager) {
            _zoom = zoom;
            // The handler keeps references to this component and the zoom component, so it must be
            // created after both exist.
            _digitalJoystickDataHandler = new DigitalJoystickDataHandler(this, zoom);
        }

        /// <summary>
        /// Rotation is fixed at None and assigned values are discarded.
        /// </summary>
        public VideoRotation Rotation {
            get => VideoRotation.None;
            set {
            }
        }

        public Task HandleJoystickData(int x, int y, int z, int u) {
            return this._digitalJoystickDataHandler.HandleJoystickData(x, y, z, u);
        }

        /// <summary>
        /// Connects the base handler's abstract hooks to the outer component. It keeps the no-op
        /// parameterless UpdateCropBounds, so a fast zoom here only calls the zoom component and
        /// does not pan.
        /// </summary>
        private class DigitalJoystickDataHandler : DigitalJoystickDataHandlerBase {

            private readonly DigitalJoystickComponent _digitalJoystickComponent;
            private readonly IZoomComponent _zoom;

            internal DigitalJoystickDataHandler(DigitalJoystickComponent digitalJoystickComponent, IZoomComponent zoom) {
                _digitalJoystickComponent = digitalJoystickComponent;
                _zoom = zoom;
            }

            internal override Point GetCenter() {
                return this._digitalJoystickComponent.GetCenter();
            }

            /// <summary>
            /// The task returned by the component's Stop is not awaited.
            /// </summary>
            internal override void Stop() {
                this._digitalJoystickComponent.Stop();
            }

            /// <summary>
            /// The bool result of the update is dropped and a completed task is always returned.
            /// </summary>
            internal override Task UpdateCropBounds(Point center) {
                this._digitalJoystickComponent.UpdateCropBounds(center);
                return Task.CompletedTask;
            }

            internal override void ZoomIn() {
                this._zoom.ZoomIn();
            }

            internal override void ZoomOut() {
                this._zoom.ZoomOut();
            }
        }

    }

}
