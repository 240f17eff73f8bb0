// Stand-in for the video management server's client SDK (Dranetia.Serenity): the PTZ control of a camera of an in-memory system; it keeps the position, presets and lock that commands set, and moves no camera.
using System;
using System.Net;
using Dranetia.Serenity.Exceptions;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.InMemory
{
    public class InMemoryPtzController : ISerPtzController
    {
        private readonly SerDataSource _record;
        private readonly State _state;

        /// <summary>
        /// What every user's controller of one camera shares: its position and lock (and when the lock runs out).
        /// </summary>
        internal class State
        {
            public int? X;
            public int? Y;
            public int? Z;
            public int? Focus;
            public int? Iris;
            public SerPtzLockState Lock = new SerPtzLockState(null, false);
            public DateTime? LockExpires;
        }

        public InMemoryPtzController(SerDataSource record, SerUser user)
        {
            _record = record;
            _state = record.PtzState = record.PtzState ?? new State();
            User = user;
        }

        public event EventHandler<PtzEventArgs> PtzStarted;
        public event EventHandler<PtzEventArgs> PtzStopped;

        /// <summary>
        /// The signed-in user who sends the commands.
        /// </summary>
        internal SerUser User { get; }

        public int? x { get => _state.X; private set => _state.X = value; }
        public int? y { get => _state.Y; private set => _state.Y = value; }
        public int? z { get => _state.Z; private set => _state.Z = value; }
        public int? Focus { get => _state.Focus; private set => _state.Focus = value; }
        public int? Iris { get => _state.Iris; private set => _state.Iris = value; }
        public bool IsMoving { get; private set; }

        public ILimits Limits => _record.PtzLimits;
        public ISerLimit PresetIndexRange => _record.PresetIndexRange;
        public bool CanLock => true;
        public bool CanSendLinkedPtzPoint => _record.LinkedPtz;
        public bool IsClickToCenterAvailable => true;
        public bool IsZoomToBoxAvailable => true;
        public bool IsRefreshPresetsAndPatternsAvailable => false;
        public bool? Locked => CurrentLock.Lock;

        /// <summary>
        /// The lock held; one whose time ran out is released.
        /// </summary>
        private SerPtzLockState CurrentLock
        {
            get
            {
                if (_state.LockExpires <= DateTime.UtcNow)
                {
                    _state.Lock = new SerPtzLockState(null, false);
                    _state.LockExpires = null;
                }
                return _state.Lock;
            }
        }

        /// <summary>
        /// Offsets move the held position; velocities start or stop a movement. A camera locked by another user refuses with a Forbidden error that names it.
        /// </summary>
        public Task PTZ(int? vx, int? vy, int? vz, int? x, int? y, int? z, int? focus = null, int? vfocus = null, int? iris = null, int? viris = null)
        {
            CheckNotLockedByOther();
            this.x = Add(this.x, x);
            this.y = Add(this.y, y);
            this.z = Clamp(Add(this.z, z), _record.PtzLimits?.Z);
            Focus = focus ?? Focus;
            Iris = iris ?? Iris;
            if (vx != null || vy != null || vz != null)
            {
                var moving = (vx ?? 0) != 0 || (vy ?? 0) != 0 || (vz ?? 0) != 0;
                if (moving != IsMoving)
                {
                    IsMoving = moving;
                    (moving ? PtzStarted : PtzStopped)?.Invoke(this, new PtzEventArgs(DateTime.UtcNow));
                }
            }
            return Task.CompletedTask;
        }

        public Task ZoomAbsolute(int z)
        {
            CheckNotLockedByOther();
            this.z = Clamp(z, _record.PtzLimits?.Z);
            return Task.CompletedTask;
        }

        Task ISerPtzController.Iris(int? irisAbsolute, int? irisVelocity)
        {
            CheckNotLockedByOther();
            Iris = irisAbsolute ?? Iris;
            return Task.CompletedTask;
        }

        Task ISerPtzController.Focus(int? focusAbsolute, int? focusVelocity)
        {
            CheckNotLockedByOther();
            Focus = focusAbsolute ?? Focus;
            return Task.CompletedTask;
        }

        /// <summary>
        /// x and y run from -100 to 100 around the image center; the point becomes the new center.
        /// </summary>
        public Task ClickToCenter(int x, int y, int zoom)
        {
            return ZoomToBox(x, y, zoom);
        }

        /// <summary>
        /// zoom is the percentage of the current zoom to go to (100 keeps it).
        /// </summary>
        public Task ZoomToBox(int x, int y, int zoom)
        {
            CheckNotLockedByOther();
            this.x = (this.x ?? 0) + x;
            this.y = (this.y ?? 0) + y;
            if (this.z != null)
            {
                this.z = Clamp(this.z.Value * zoom / 100, _record.PtzLimits?.Z);
            }
            return Task.CompletedTask;
        }

        public Task<SerPtzPresets> GetPtzPresetsAsync() => Task.FromResult(_record.Presets);

        public Task<ISerPtzPatterns> GetPtzPatternsAsync() => Task.FromResult<ISerPtzPatterns>(null);

        public Task RefreshPresetsAndPatterns() => Task.CompletedTask;

        /// <summary>
        /// Only the holder of a lock can change it while it is held; a lock with an expire time (seconds) runs out then.
        /// </summary>
        public Task SetPtzLock(SerPtzLockState lockState)
        {
            CheckNotLockedByOther();
            _state.Lock = new SerPtzLockState(lockState.ExpireTime, lockState.Lock) { Owner = lockState.Lock ? User?.Name : null };
            _state.LockExpires = lockState.Lock && lockState.ExpireTime.HasValue ? DateTime.UtcNow.AddSeconds(lockState.ExpireTime.Value) : (DateTime?)null;
            return Task.CompletedTask;
        }

        public Task<SerPtzLockState> GetPtzLock() => Task.FromResult(CurrentLock);

        public Task<ISerUser> GetPtzUser() => Task.FromResult<ISerUser>(User);

        /// <summary>
        /// The stand-in steers no linked camera.
        /// </summary>
        public void SendLinkedPtzPoint(SerOpteraPtzPoint point)
        {
        }

        private void CheckNotLockedByOther()
        {
            var held = CurrentLock;
            if (held.Lock && held.Owner != null && User?.IsSameAs(held.Owner) != true)
            {
                var resource = new SerResourceResourceRef { Value = new SerResourceRef(_record.ID, "DataSource") };
                throw new SerenityException(new SerError(SerenityCode.PtzLocked, $"PTZ of {_record.Name} is locked by {held.Owner}", resource), HttpStatusCode.Forbidden);
            }
        }

        private static int? Add(int? value, int? offset)
        {
            return offset == null ? value : (value ?? 0) + offset;
        }

        private static int? Clamp(int? value, SerLimit limit)
        {
            if (value == null || limit == null)
            {
                return value;
            }
            var min = limit.Min<int?>() ?? value.Value;
            var max = limit.Max<int?>() ?? value.Value;
            return Math.Max(min, Math.Min(max, value.Value));
        }
    }
}
