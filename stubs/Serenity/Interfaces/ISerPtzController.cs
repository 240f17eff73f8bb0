// Stand-in for the video management server's client SDK (Dranetia.Serenity): the PTZ (pan, tilt, zoom) control of a camera.
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerPtzController
    {
        event EventHandler<PtzEventArgs> PtzStarted;
        event EventHandler<PtzEventArgs> PtzStopped;

        int? z { get; }
        ILimits Limits { get; }
        ISerLimit PresetIndexRange { get; }
        bool CanLock { get; }
        bool CanSendLinkedPtzPoint { get; }
        bool IsClickToCenterAvailable { get; }
        bool IsZoomToBoxAvailable { get; }
        bool IsRefreshPresetsAndPatternsAvailable { get; }
        bool? Locked { get; }

        Task PTZ(int? vx, int? vy, int? vz, int? x, int? y, int? z, int? focus = null, int? vfocus = null, int? iris = null, int? viris = null);
        Task ZoomAbsolute(int z);
        Task Iris(int? irisAbsolute, int? irisVelocity);
        Task Focus(int? focusAbsolute, int? focusVelocity);
        Task ClickToCenter(int x, int y, int zoom);
        Task ZoomToBox(int x, int y, int zoom);
        Task<SerPtzPresets> GetPtzPresetsAsync();
        Task<ISerPtzPatterns> GetPtzPatternsAsync();
        Task RefreshPresetsAndPatterns();
        Task SetPtzLock(SerPtzLockState lockState);
        Task<SerPtzLockState> GetPtzLock();
        Task<ISerUser> GetPtzUser();
        void SendLinkedPtzPoint(SerOpteraPtzPoint point);
    }
}
