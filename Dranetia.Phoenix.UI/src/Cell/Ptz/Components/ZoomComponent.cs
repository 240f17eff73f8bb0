/*
 * Abstract base for camera zoom control that turns UI requests into adapter zoom commands. When
 * the camera reports its zoom position, step zooms move by a fixed fraction of the zoom range.
 * Otherwise they fall back to continuous motion at the subclass's velocity, which runs until Stop
 * sends zero. Initialize must run first, because it sets CameraGivesZoomFeedback, which decides
 * between those two paths. ScheduleZoomUpdate starts a periodic poll on the UI scheduler that
 * moves the camera's zoom into CurrentZoomPercentage. The poll shares _zoomTarget and
 * _zoomingToPercent with the property setter, so a percentage jump is not overwritten by readings
 * taken while the camera is still moving.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public abstract class ZoomComponent : PtzComponentBase, IZoomComponent
    {
        private const int ZOOM_INCREMENT_FACTOR = 18;

        private readonly IScheduler _scheduler;
        /// <summary>
        /// Starting as Disposable.Empty lets StopCurrentZoomUpdate be called before any update was
        /// scheduled.
        /// </summary>
        private IDisposable _scheduledAction = Disposable.Empty;
        private int _currentZoomPercentage;
        private int _zoomTarget;
        private bool _zoomingToPercent;
        private bool _cameraGivesZoomFeedback;
        private bool _cameraCanZoom;
        private bool _isZoomToBoxAvailable;

        protected ZoomComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, ISchedulerFactory schedulerFactory) :
            base(ptzAdapterProvider, cellId)
        {
            _scheduler = schedulerFactory.GetUIScheduler();
            ZoomUpdatesEnabled = true;
        }

        public bool ZoomUpdatesEnabled { get; set; }

        public int CurrentZoomPercentage
        {
            get { return _currentZoomPercentage; }
            // Setting this does not store the value. It records the target and starts
            // ZoomToPercent without awaiting it. The shown percentage changes only when a later
            // poll finds the camera within two points of the target, and no property change is
            // raised from here.
            set
            {
                if (_currentZoomPercentage != value)
                {
                    _zoomTarget = value;
                    _zoomingToPercent = true;
                    ZoomToPercent(value).RunAsync();
                }
            }
        }

        public bool CameraGivesZoomFeedback
        {
            get { return _cameraGivesZoomFeedback; }
            set { Set(ref _cameraGivesZoomFeedback, value); }
        }

        public bool CameraCanZoom
        {
            get { return _cameraCanZoom; }
            set { Set(ref _cameraCanZoom, value); }
        }

        public bool IsZoomToBoxAvailable
        {
            get { return _isZoomToBoxAvailable; }
            private set { Set(ref _isZoomToBoxAvailable, value); }
        }

        /// <summary>
        /// A positive magnitude: ZoomInContinuous sends it as given, and ZoomOutContinuous sends
        /// its negation.
        /// </summary>
        protected abstract int ContinuousZoomVelocity { get; }

        protected abstract TimeSpan ZoomUpdateInterval { get; }

        public Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation)
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptzAdapter != null && ptzAdapter.IsZoomToBoxAvailable)
                {
                    await ptzAdapter.ZoomToBox(zoomData, videoRotation);
                }
            });
        }

        public Task ZoomToPercent(int zoomPercent)
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptzAdapter != null)
                {
                    // Without a maximum zoom limit nothing is sent. The minimum defaults to 100
                    // when the limits give none.
                    if (ptzAdapter.Limits.Z.Max<int?>().HasValue)
                    {
                        var max = ptzAdapter.Limits.Z.Max<int>();
                        var min = 100;
                        if (ptzAdapter.Limits.Z.Min<int?>().HasValue)
                        {
                            min = ptzAdapter.Limits.Z.Min<int>();
                        }

                        // Linear map from 0–100 into min..max, truncated toward zero. Example: max
                        // 9999, no min (so 100), 50% gives 0.5 × 9899 + 100 = 5049.5, which
                        // becomes 5049.
                        var conversion = (int)(((zoomPercent / 100.0) * (max - min)) + min);
                        await ptzAdapter.ZoomAbsolute(conversion);
                    }
                }
            });
        }

        public virtual Task ZoomIn()
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter();
                if (ptzAdapter != null)
                {
                    // With position feedback a press moves one step. Without it the camera keeps
                    // zooming until Stop is called.
                    if (CameraGivesZoomFeedback)
                    {
                        var newZoomValue = GetNextZoomInValue(ptzAdapter);
                        await ptzAdapter.ZoomAbsolute(newZoomValue);
                    }
                    else
                    {
                        await ZoomInContinuous();
                    }
                }
            });
        }

        /// <summary>
        /// Zooms in for a fixed time and then stops. A zero or negative duration skips the delay,
        /// which keeps negative values away from Task.Delay (it rejects them, except −1 ms, which
        /// means wait forever), so the stop follows at once.
        /// </summary>
        public virtual async Task ZoomIn(TimeSpan duration)
        {
            await ZoomInContinuous();

            if (duration.TotalMilliseconds > 0)
            {
                await Task.Delay(duration);
            }

            await Stop();
        }

        public virtual Task ZoomInContinuous()
        {
            return PerformPtzActionAndRespondToException(() =>
            {
                return ZoomCore(ContinuousZoomVelocity);
            });
        }

        public virtual Task ZoomOut()
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter();
                if (ptzAdapter != null)
                {
                    if (CameraGivesZoomFeedback)
                    {
                        var newZoomValue = GetNextZoomOutValue(ptzAdapter);
                        await ptzAdapter.ZoomAbsolute(newZoomValue);
                    }
                    else
                    {
                        await ZoomOutContinuous();
                    }
                }
            });
        }

        public virtual async Task ZoomOut(TimeSpan duration)
        {
            await ZoomOutContinuous();

            if (duration.TotalMilliseconds > 0)
            {
                await Task.Delay(duration);
            }

            await Stop();
        }

        public virtual Task ZoomOutContinuous()
        {
            return PerformPtzActionAndRespondToException(() =>
            {
                return ZoomCore(-ContinuousZoomVelocity);
            });
        }

        /// <summary>
        /// A zoom velocity of 0 ends continuous zoom started by ZoomInContinuous or
        /// ZoomOutContinuous.
        /// </summary>
        public Task Stop()
        {
            return PerformPtzActionAndRespondToException(() =>
            {
                return ZoomCore(0);
            });
        }

        public virtual void Initialize(IPtzAdapter ptzAdapter)
        {
            // Feedback needs both a current zoom value and a nonzero maximum limit. A camera with
            // a zoom value but a maximum of 0 can still zoom, but only continuously.
            if (ptzAdapter != null && ptzAdapter.Z.HasValue)
            {
                CameraGivesZoomFeedback = false;
                if (ptzAdapter.Limits.Z.Max<int>() != 0)
                {
                    CameraGivesZoomFeedback = true;
                }

                CameraCanZoom = true;
            }
            else
            {
                CameraGivesZoomFeedback = false;
                CameraCanZoom = false;
            }

            // A null adapter reads as no zoom-to-box support.
            IsZoomToBoxAvailable = ptzAdapter?.IsZoomToBoxAvailable ?? false;
        }

        public void StopCurrentZoomUpdate()
        {
            _scheduledAction.Dispose();
        }

        public abstract Task ZoomInOnPoint(Point pointPercents, TimeSpan duration);

        public abstract Task ZoomOutOnPoint(Point pointPercents, TimeSpan duration);

        protected virtual Task UpdateCurrentZoomPercentage()
        {
            // When updates are disabled, the scheduled poll returns at once without contacting the
            // camera.
            if (!ZoomUpdatesEnabled)
            {
                return Task.FromResult(false);
            }

            return PerformPtzActionAndRespondToException(async () =>
            {
                Log.Debug("Updating PTZ zoom percentage.");
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter();
                if (ptzAdapter != null)
                {
                    // The adapter's zoom fraction is scaled and truncated. Example: 0.457 becomes
                    // 45.
                    int calculatedCurrentZoomPercentage = (int)(ptzAdapter.GetZoomPercentage() * 100.0);
                    // While a percentage jump is under way, readings outside the target window are
                    // dropped so the value keeps its old number. The first reading inside the
                    // window ends the jump.
                    if (!_zoomingToPercent || ZoomWithinRange(calculatedCurrentZoomPercentage))
                    {
                        _zoomingToPercent = false;
                        // The backing field is written directly and the change announced by hand,
                        // because going through the setter would send another zoom command.
                        _currentZoomPercentage = calculatedCurrentZoomPercentage;
                        NotifyPropertyChanged("CurrentZoomPercentage");
                    }
                }
            });
        }

        private async Task ZoomCore(int? zoomVelocity)
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter != null)
            {
                // Only the zoom velocity is passed, by name.
                await ptzAdapter.PTZ(vz: zoomVelocity);
            }
        }

        private int GetNextZoomInValue(IPtzAdapter ptzAdapter)
        {
            // A missing current zoom counts as 0 before stepping.
            var currentZoomValue = ptzAdapter.Z ?? 0;
            var increment = GetZoomIncrement(ptzAdapter);
            var newZoomValue = currentZoomValue + increment;
            var maxValue = ptzAdapter.Limits.Z.Max<int>();
            // The result is clamped to the maximum. Example: min 0, max 9999, step 555, current
            // 9800: 10355 is cut to 9999.
            if (newZoomValue > maxValue)
            {
                newZoomValue = maxValue;
            }

            return newZoomValue;
        }

        private int GetNextZoomOutValue(IPtzAdapter ptzAdapter)
        {
            var currentZoomValue = ptzAdapter.Z ?? 0;
            var increment = GetZoomIncrement(ptzAdapter);
            var newZoomValue = currentZoomValue - increment;
            var minValue = ptzAdapter.Limits.Z.Min<int>();
            // The result is clamped to the minimum limit, mirroring GetNextZoomInValue.
            if (newZoomValue < minValue)
            {
                newZoomValue = minValue;
            }

            return newZoomValue;
        }

        private int GetZoomIncrement(IPtzAdapter ptzAdapter)
        {
            var maxValue = ptzAdapter.Limits.Z.Max<int>();
            var minValue = ptzAdapter.Limits.Z.Min<int>();
            // One step is 1/18 of the zoom range, using integer division. Example: 0..9999 gives
            // 555. A range under 18 gives a step of 0, so the zoom does not move.
            return (maxValue - minValue) / ZOOM_INCREMENT_FACTOR;
        }

        private bool ZoomWithinRange(int zoomValue)
        {
            // Window of target ±2, clipped to 0..100. Example: a target of 99 accepts 97 to 100,
            // and a target of 1 accepts 0 to 3.
            var upperBound = _zoomTarget + 2 <= 100 ? _zoomTarget + 2 : 100;
            var lowerBound = _zoomTarget - 2 >= 0 ? _zoomTarget - 2 : 0;
            return zoomValue <= upperBound && zoomValue >= lowerBound;
        }

        public void ScheduleZoomUpdate()
        {
            Log.Debug("Start Zoom Update");
            // Disposing the previous schedule first keeps at most one periodic poll running.
            StopCurrentZoomUpdate();
            _scheduledAction = _scheduler.SchedulePeriodic(ZoomUpdateInterval, () => UpdateCurrentZoomPercentage().RunAsync());
        }
    }
}
