/*
 * Stands in when a camera cannot be locked: IsLocked and CameraCanLock always read false, every
 * lock call is a finished task that does nothing, and only LastPtzCommandTime keeps what is
 * written to it.
 */
using Dranetia.Phoenix.Interfaces.Ptz;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class NullLockComponent : ILockComponent
    {
        public NullLockComponent()
        {
            ErrorConditions = new List<PtzErrorCondition>();
        }

        public event EventHandler CommandExecuted
        {
            add { }
            remove { }
        }

        public IList<PtzErrorCondition> ErrorConditions { get; private set; }

        public DateTime LastPtzCommandTime { get; set; }

        /// <summary>
        /// The setter discards the value, so writes through the interface cannot make this report a
        /// lock.
        /// </summary>
        public bool IsLocked
        {
            get { return false; }
            set { }
        }

        public bool CameraCanLock
        {
            get { return false; }
            set { } 
        }

        /// <summary>
        /// The adapter argument is ignored, and no camera lock state is read.
        /// </summary>
        public Task Initialize(IPtzAdapter ptzAdapter) => Task.FromResult(false);

        public Task Lock() => Task.FromResult(false);

        public Task Unlock() => Task.FromResult(false);

        public Task RefreshLocalLockState() => Task.FromResult(false);
    }
}
