/*
 * Controls exclusive PTZ locking for a camera through the adapter given at initialization. It
 * tracks the local lock state, whether the camera supports locking, and when the last command was
 * sent.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public interface ILockComponent : IPtzComponent
    {
        Task Initialize(IPtzAdapter ptzAdapter);

        /// <summary>
        /// Settable, so PTZ code can stamp the time each command is sent.
        /// </summary>
        DateTime LastPtzCommandTime { get; set; }

        bool IsLocked { get; set; }

        bool CameraCanLock { get; set; }

        Task Lock();

        Task Unlock();

        Task RefreshLocalLockState();
    }
}
