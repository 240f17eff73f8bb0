/*
 * Drives Serenity continuous zoom for a PTZ cell. A zoom in or out starts a continuous motion at a
 * velocity taken from the adapter's VZ limit, then schedules a stop on the UI scheduler after the
 * requested duration. The last started action is tracked, so a change of direction stops the
 * running motion first, and repeating the same direction only reschedules the stop without sending
 * another start.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Serenity
{
    public class SerenityZoomComponent : ZoomComponent
    {
        /// <summary>
        /// 5000 ms, which makes a five-second interval for the base class.
        /// </summary>
        private static readonly TimeSpan UPDATE_ZOOM_TICK = TimeSpan.FromSeconds(5000.0 / 1000.0);
        private const int DEFAULT_CONTINUOUS_ZOOM_SCALE = 1;
        private readonly IScheduler _scheduler;
        private Func<Task> lastZoomAction;
        private IDisposable lastScheduledAction;
        /// <summary>
        /// Stays at 1 when the adapter reports no VZ maximum or a maximum of zero.
        /// </summary>
        int _continuousZoomScale = DEFAULT_CONTINUOUS_ZOOM_SCALE;

        public SerenityZoomComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, ISchedulerFactory schedulerFactory)
            : base(ptzAdapterProvider, cellId, schedulerFactory)
        {
            _scheduler = schedulerFactory.GetUIScheduler();
        }

        protected override int ContinuousZoomVelocity => _continuousZoomScale;

        protected override TimeSpan ZoomUpdateInterval => UPDATE_ZOOM_TICK;

        public override void Initialize(IPtzAdapter ptzAdapter)
        {
            base.Initialize(ptzAdapter);

            var max = ptzAdapter?.Limits?.VZ?.Max();
            if (max != null && max != 0)
            {
                _continuousZoomScale = max.Value;
            }
        }

        public override Task ZoomInOnPoint(Point pointPercents, TimeSpan duration)
        {
            // Wrapped in PerformPtzActionAndRespondToException so that errors go through the base
            // class handling.
            return PerformPtzActionAndRespondToException(() =>
            {
                return ZoomIn(duration);
            });
        }

        public override Task ZoomOutOnPoint(Point pointPercents, TimeSpan duration)
        {
            return PerformPtzActionAndRespondToException(() =>
            {
                return ZoomOut(duration);
            });
        }

        public override async Task ZoomIn(TimeSpan duration)
        {
            await Zoom(duration, ZoomInContinuous);
        }

        public override async Task ZoomOut(TimeSpan duration)
        {
            await Zoom(duration, ZoomOutContinuous);
        }

        private async Task Zoom(TimeSpan duration, Func<Task> zoomAction)
        {
            if (lastZoomAction != zoomAction && lastZoomAction != Stop)
            {
                //if the new action does not match the lastAction and we leave the last action running, Serenity throws an error
                //therefore, we must turn off the last action before turing on the new one
                await Stop();
            }

            // Cancels any pending scheduled stop, so a repeated or new zoom is not cut short by an
            // older timer.
            lastScheduledAction?.Dispose();
            // Example: two ZoomIn calls in a row send one start, and the second call only replaces
            // the pending stop.
            if (lastZoomAction != zoomAction)
            {
                lastZoomAction = zoomAction;
                await zoomAction();
            }

            // A zero or negative duration stops right after starting, so the zoom starts and stops
            // at once.
            if (duration.TotalMilliseconds > 0)
            {
                lastScheduledAction = _scheduler.Schedule(duration, async () =>
                {
                    //In order to dispose of the lastScheduleAction, we cannot simply await here
                    //making this async void here to immediately return
                    await Stop();
                    // Recording Stop as the last action makes the next zoom call send a fresh
                    // start.
                    lastZoomAction = Stop;
                });
            }
            else
            {
                await Stop();
                lastZoomAction = Stop;
            }
        }
    }
}
