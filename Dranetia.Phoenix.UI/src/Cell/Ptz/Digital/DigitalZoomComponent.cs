/*
 * Zooms digitally by changing the viewport zoom level between 1 and a maximum of 1 + 50 × step
 * (8.5 with the default step). Each step changes the level and then applies the crop bounds. If
 * that fails the level is put back, so the viewport and the stored level stay in step. Continuous
 * zoom uses the base Schedule to repeat a step every 50 ms until Stop is called or a limit is
 * reached; reaching a limit calls Stop, which ends the repetition. Timed zoom starts a continuous
 * zoom, waits and then stops. Several interface members are fixed values or do nothing.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;

using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    public class DigitalZoomComponent : DigitalComponentBase, IZoomComponent {

        public const double DEFAULT_ZOOM_STEP = .15;

        private readonly double _zoomStep;
        private readonly double _zoomMaximum;

        public DigitalZoomComponent(DigitalPtzContext context, IScheduler scheduler, Guid parentCellId,
            DigitalZoomNotificationManager digitalZoomNotificationManager, double zoomStep = DEFAULT_ZOOM_STEP)
            : base(context, scheduler, parentCellId, digitalZoomNotificationManager) {
            // A zero or negative step would never move the level, so it is rejected at
            // construction.
            if (zoomStep <= 0) {
                throw new ArgumentOutOfRangeException(nameof(zoomStep), zoomStep, $"Must be a positive, non-zero integer.");
            }

            this._zoomStep = zoomStep;
            // With the default step, 1 + 0.15 × 50 = 8.5, which is 50 full steps from unzoomed.
            this._zoomMaximum = 1 + this._zoomStep * 50;
        }

        /// <summary>
        /// These capability flags are constants and their setters discard values.
        /// </summary>
        public bool ZoomUpdatesEnabled { get => false; set { } }

        public bool CameraGivesZoomFeedback { get => false; set { } }

        public bool CameraCanZoom { get => true; set { } }

        /// <summary>
        /// Only posts the command-failed notification for an invalid resolution; the command still
        /// runs, its crop update then fails and reverts, and the next successful update dismisses
        /// the notification.
        /// </summary>
        private void ZoomCommandCheck() {
            if (!this.IsValidResolution(this.Context.VideoResolution)) {
                DigitalZoomNotificationManager.SendNotification(PhoenixStrings.DigitalPtzCommandFailed, ParentCellId);
            }
        }

        /// <summary>
        /// Maps level 1..maximum to 0..100 and truncates; with maximum 8.5, level 4.75 gives (3.75
        /// / 7.5) × 100 = 50. The setter raises the change even when ZoomToPercent reverted.
        /// </summary>
        public int CurrentZoomPercentage {
            get {
                double maximum = _zoomMaximum;
                double minimum = 1;
                return (int)(((Context.CurrentZoomPercentage - minimum) / (maximum - minimum)) * 100);
            }
            set {
                ZoomToPercent(value);
                NotifyPropertyChanged(nameof(CurrentZoomPercentage));
            }
        }

        public bool IsZoomToBoxAvailable => false;

        public Task ZoomInContinuous() {
            ZoomCommandCheck();
            // Schedule runs ZoomIn now and every 50 ms after, and ZoomIn stops the repetition
            // itself at the maximum.
            return Schedule(() => ZoomIn());
        }

        public Task ZoomOutContinuous() {
            ZoomCommandCheck();
            return Schedule(() => ZoomOut());
        }

        public Task ZoomToPercent(int zoomPercent) {
            ZoomCommandCheck();

            double previousZoom = Context.CurrentZoomPercentage;
            // Inverse of the getter: 50 gives 0.5 × 7.5 + 1 = 4.75; zoomPercent is not clamped
            // here, so 120 gives 10.0.
            double newZoom = ((zoomPercent / 100.0) * (this._zoomMaximum - 1)) + 1;

            Context.CurrentZoomPercentage = newZoom;

            // Restores the earlier level when the bounds cannot be applied, for example when the
            // resolution is invalid.
            if (!UpdateCropBounds()) {
                Context.CurrentZoomPercentage = previousZoom;
            }

            return Task.FromResult(0);
        }

        public Task ZoomIn() {
            ZoomCommandCheck();
            // At or past the maximum nothing changes and any repeating zoom is stopped.
            if (Context.CurrentZoomPercentage >= _zoomMaximum) {
                return Stop();
            }

            // The limit is checked before adding, so a level just under it, such as 8.4 set
            // through ZoomToPercent, ends at 8.55.
            Context.CurrentZoomPercentage += _zoomStep;

            if (!UpdateCropBounds()) {
                Context.CurrentZoomPercentage -= _zoomStep;
            }

            return Task.FromResult(0);
        }

        public async Task ZoomIn(TimeSpan duration) {
            ZoomCommandCheck();
            await ZoomInContinuous();
            // With a zero or negative duration, only the immediate first step of the continuous
            // zoom takes effect before Stop.
            if (duration.TotalMilliseconds > 0) {
                await Task.Delay(duration);
            }

            await Stop();
        }

        /// <summary>
        /// Behaves like ZoomIn(duration); the crop keeps its current center.
        /// </summary>
        public Task ZoomInOnPoint(Point point, TimeSpan duration) {
            ZoomCommandCheck();
            return ZoomIn(duration);
        }

        public Task ZoomOut() {
            ZoomCommandCheck();
            if (Context.CurrentZoomPercentage <= 1) {
                return Stop();
            }

            // As with zooming in, a level between 1 and 1.15, such as 1.1, steps to 0.95.
            Context.CurrentZoomPercentage -= _zoomStep;

            if (!UpdateCropBounds()) {
                Context.CurrentZoomPercentage += _zoomStep;
            }

            return Task.FromResult(0);
        }

        public async Task ZoomOut(TimeSpan duration) {
            ZoomCommandCheck();
            await ZoomOutContinuous();
            if (duration.TotalMilliseconds > 0) {
                await Task.Delay(duration);
            }

            await Stop();
        }

        public Task ZoomOutOnPoint(Point point, TimeSpan duration) {
            ZoomCommandCheck();
            return ZoomOut(duration);
        }

        /// <summary>
        /// These interface members do nothing, and ZoomToBox completes at once.
        /// </summary>
        public void StopCurrentZoomUpdate() {
        }

        public void ScheduleZoomUpdate() {
        }

        public void Initialize(IPtzAdapter ptzAdapter) {
        }

        public Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation) {
            return Task.CompletedTask;
        }

    }

}
