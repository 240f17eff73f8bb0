using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Notification;
using NodaTime;
using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    /// <summary>
    /// Holds an exclusive lock on the camera for 24 hours and schedules a renewal when that period
    /// ends.
    /// </summary>
    public class LockComponent : PtzComponentBase, ILockComponent
    {
        private static readonly Duration LOCK_DURATION = Duration.FromHours(24);

        private readonly IScheduler _scheduler;
        private readonly IClock _clock;
        private IDisposable _scheduledLockRefresh;
        private bool _isLocked;
        private bool _cameraCanLock;

        public LockComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, IScheduler scheduler, IClock clock) :
            base(ptzAdapterProvider, cellId)
        {
            _scheduler = scheduler;
            _clock = clock;
        }

        public async Task Initialize(IPtzAdapter ptzAdapter)
        {
            var lockState = await ptzAdapter.GetLockState();
            // Only ever switches the state to locked here; an unlocked reply leaves the current
            // value unchanged.
            if (lockState?.IsLocked == true)
            {
                IsLocked = lockState.IsLocked;
            }
            CameraCanLock = ptzAdapter.CanLock;
        }

        public DateTime LastPtzCommandTime { get; set; }

        public bool IsLocked
        {
            get { return _isLocked; }
            set { Set(ref _isLocked, value); }
        }

        public bool CameraCanLock
        {
            get { return _cameraCanLock; }
            set { Set(ref _cameraCanLock, value); }
        }

        public Task Lock()
        {
            return Lock(LOCK_DURATION);
        }

        public async Task Unlock()
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter();
            if (ptzAdapter != null)
            {
                await ptzAdapter.Unlock();
                // Reads the state back from the camera before cancelling renewal, so IsLocked
                // matches what the camera reports.
                await RefreshLocalLockState();
                StopCurrentLockRefresh();
            }
            else
            {
                Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzUnavailable, CellId));
            }
        }

        public async Task RefreshLocalLockState()
        {
            var lockState = await GetPtzLockState();
            if (lockState != null)
            {
                // Shows the camera as locked only when the current user holds the lock; a lock
                // held by another user reads as unlocked.
                IsLocked = lockState.IsLocked && lockState.IsLockedByCurrentUser;
            }
        }

        // Hikvision
        //   You do not need to explicitly release the control as the camera will automatically release the command after 60 seconds of inactivity.
        // Axis
        //   To extend the lock a client must re-initiate the lock before the expiration time.
        //   http://environmental-docs.axis.com/en/stable/API/PTZ_Control_API/auto_node.1/Lock_api.html#description
        // Sony
        // (We could pass an infinite duration for Sony, but we don't know of a way to lock without a specified duration).
        private async Task ReLockIfNeeded()
        {
            // If we're not locked, don't bother invoking the dome-scan.
            if (!IsLocked)
            {
                return;
            }

            // If a commmand was issued within LOCK_DURATION, we need to re-lock the PTZ. Otherwise, we don't care.
            var lastPtzCommandTimeAsUtcInstant = Instant.FromDateTimeUtc(LastPtzCommandTime.ToUniversalTime());
            if (_clock.GetCurrentInstant() - lastPtzCommandTimeAsUtcInstant < LOCK_DURATION)
            {
                // The renewal length matches the refresh interval, so the lock stays held until
                // the next scheduled refresh.
                var lockDuration = LOCK_DURATION;
                await Lock(lockDuration);
            }
        }

        private async Task Lock(Duration expireTime)
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapter();
            if (ptzAdapter != null)
            {
                await ptzAdapter.Lock(expireTime.ToTimeSpan());
                await RefreshLocalLockState();
                ScheduleLockRefresh();
            }
            else
            {
                Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzUnavailable, CellId));
            }
        }

        private async Task<ILockState> GetPtzLockState()
        {
            var serenityAdapter = await PtzAdapterProvider.GetPtzAdapter();
            if (serenityAdapter != null)
            {
                return await serenityAdapter.GetLockState();
            }

            return null;
        }

        private void ScheduleLockRefresh()
        {
            StopCurrentLockRefresh();
            // This is a single run, not a periodic one; the next renewal is scheduled only because
            // Lock calls this method again.
            _scheduledLockRefresh = _scheduler.Schedule(LOCK_DURATION.ToTimeSpan(), async () =>
            {
                try
                {
                    await ReLockIfNeeded();
                    await RefreshLocalLockState();
                }
                catch (Exception excep)
                {
                    // Errors are logged and swallowed because nothing awaits the scheduled
                    // callback; a failed renewal is not tried again.
                    Log.Error("A serenity error was thrown.", excep);
                }
            });
        }

        private void StopCurrentLockRefresh()
        {
            if (_scheduledLockRefresh != null)
            {
                _scheduledLockRefresh.Dispose();
                _scheduledLockRefresh = null;
            }
        }
    }
}
