/*
 * Moves a crop window over the video to give pan, tilt and zoom without moving a physical camera,
 * and is shared by the digital drag, joystick, zoom and crop-bounds components. Every change goes
 * through Context.ViewPort: a new center or rectangle is applied there, and on success
 * CommandExecuted is raised, this cell's command-failed notification is dismissed and the new
 * bounds and zoom level are broadcast. Repeating moves use Schedule, which runs an action at once
 * and then every MoveTick on the injected scheduler until Stop disposes it. Only one repeating
 * action exists at a time because Schedule stops the previous one first.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    public abstract class DigitalComponentBase : NotifyPropertyChangedBase {

        /// <summary>
        /// Period of a repeating move; 50 ms gives 20 steps per second while a continuous command
        /// runs.
        /// </summary>
        public static readonly TimeSpan MoveTick = TimeSpan.FromMilliseconds(50);

        private readonly IScheduler _scheduler;
        /// <summary>
        /// Subscription of the current repeating action; Stop disposes it but keeps the reference,
        /// and the next Schedule replaces it.
        /// </summary>
        private IDisposable _scheduledAction;

        protected DigitalComponentBase(DigitalPtzContext context, IScheduler scheduler, Guid parentCellId,
            DigitalZoomNotificationManager digitalZoomNotificationManager) {
            Context = context;
            _scheduler = scheduler;
            ParentCellId = parentCellId;
            ErrorConditions = new List<PtzErrorCondition>();
            this._digitalZoomNotificationManager = digitalZoomNotificationManager;
        }

        public event EventHandler CommandExecuted;

        public IList<PtzErrorCondition> ErrorConditions { get; protected set; }
        internal DigitalPtzContext Context { get; set; }
        protected Guid ParentCellId { get; set; }
        private readonly DigitalZoomNotificationManager _digitalZoomNotificationManager;

        protected DigitalZoomNotificationManager DigitalZoomNotificationManager {
            get { return _digitalZoomNotificationManager; }
        }

        /// <summary>
        /// Returns an already completed task (result false), so awaiting Stop never waits on the
        /// scheduler.
        /// </summary>
        public Task Stop() {
            if (this._scheduledAction != null) {
                this._scheduledAction.Dispose();
            }

            return Task.FromResult(false);
        }

        /// <summary>
        /// A zero or negative dimension, such as a size not yet known, counts as invalid.
        /// </summary>
        internal bool IsValidResolution(Size resolution) => resolution.Height > 0 && resolution.Width > 0;

        internal bool UpdateCropBounds() {

            if (!this.IsValidResolution(this.Context.VideoResolution)) {
                Log.Warn(
                    $"Could not update crop bounds. Invalid resolution {this.Context.VideoResolution} for {this.Context.ID}.");
                return false;
            }

            Point center = GetCenter();
            // A center with X or Y exactly 0 is treated as unset, for example from empty crop
            // bounds, and the middle of the frame (0.5, 0.5) is used; a real center on the 0 edge
            // is moved the same way.
            if (center.X == 0 || center.Y == 0) {
                center.X = .5;
                center.Y = .5;
            }

            return UpdateCropBounds(center);
        }

        /// <summary>
        /// The viewport is updated first, so if it throws InvalidOperationException no event,
        /// dismissal or bounds message is sent and false is returned; the broadcast reads
        /// CropBounds and ZoomLevel back after the update.
        /// </summary>
        internal bool UpdateCropBounds(Point center) {
            try {
                Context.ViewPort.UpdateCropBounds(center);
                OnCommandExecuted();
                this._digitalZoomNotificationManager.DismissNotification(PhoenixStrings.DigitalPtzCommandFailed, ParentCellId);
                this._digitalZoomNotificationManager.SendPtzBoundsChangedNotification(ParentCellId, this.Context.ViewPort.CropBounds, this.Context.ViewPort.ZoomLevel);
                return true;
            }
            catch (InvalidOperationException ex) {
                Log.WarnException($"Could not update DPTZ crop bounds for {this.Context.ID}.", ex);
                return false;
            }
        }

        /// <summary>
        /// Same sequence as the center overload, but the viewport receives a whole rectangle.
        /// </summary>
        internal bool UpdateCropBounds(Rect cropBounds) {
            try {
                Context.ViewPort.UpdateCropBounds(cropBounds);
                OnCommandExecuted();
                _digitalZoomNotificationManager.DismissNotification(PhoenixStrings.DigitalPtzCommandFailed, ParentCellId);
                _digitalZoomNotificationManager.SendPtzBoundsChangedNotification(ParentCellId,
                    this.Context.ViewPort.CropBounds, this.Context.ViewPort.ZoomLevel);
                return true;
            }
            catch (InvalidOperationException ex) {
                Log.WarnException($"Could not update DPTZ crop bounds for {this.Context.ID}.", ex);
                return false;
            }
        }

        /// <summary>
        /// Stopping first keeps a single repeating action; the synchronous first call makes the
        /// move start without a 50 ms delay, and the returned task completes at once while the
        /// repetition goes on.
        /// </summary>
        protected Task Schedule(Action action) {
            this.Stop();

            action.Invoke();
            this._scheduledAction = Scheduler.SchedulePeriodic(this._scheduler, MoveTick, action);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each tick reads the current center again, so the transform always builds on the previous
        /// tick's result; a failed update is only logged by UpdateCropBounds.
        /// </summary>
        protected Task Schedule(Func<Point, Point> transformCenter) {
            return Schedule(() => {
                var center = transformCenter(GetCenter());
                UpdateCropBounds(center);
            });
        }

        protected Point GetCenter() {
            return Context.ViewPort.CropBounds.GetCenter();
        }

        protected virtual void OnCommandExecuted() {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            EventHandler commandExecuted = CommandExecuted;
            commandExecuted?.Invoke(this, EventArgs.Empty);
        }

    }

}
