using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Interfaces.Units;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// Sends the PTZ commands of a cell to one camera.
    /// </summary>
    public interface IPtzAdapter
    {
        ILimits Limits { get; }

        ILimit PresetIndexRange { get; }

        int? Z { get; }

        bool IsClickToCenterAvailable { get; }

        bool IsRefreshPresetsAndPatternsAvailable { get; }

        bool IsZoomToBoxAvailable { get; }

        bool CanLock { get; }

        void UseChannelToSendPtzCommands(bool useChannel);

        void StartSendingChannel();

        void CloseSendingChannel();

        /// <summary>
        /// Velocities and offsets left out are not sent.
        /// </summary>
        Task PTZ(int? vx = null, int? vy = null, int? vz = null, int? xOffset = null, int? yOffset = null, int? zOffset = null);

        /// <summary>
        /// pan, tilt and zoom are the velocities; panVelocity, tiltVelocity and zoomVelocity the offsets; focusClose and
        /// openIris the absolute focus and iris, focus and closeIris their velocities.
        /// </summary>
        Task PTZ(int? pan, int? tilt, int? zoom, int? panVelocity, int? tiltVelocity, int? zoomVelocity,
            int? focusClose, int? focus, int? openIris, int? closeIris);

        Task Center(Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.Everywhere, Action displayIndicatorAction = null);

        Task Center(Point pointPercents, int rotation, CenterOnPointMode mode = CenterOnPointMode.Everywhere, Action displayIndicatorAction = null);

        Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation);

        Task ZoomAbsolute(int z);

        Task Iris(int? irisAbsolute, int? irisVelocity);

        Task Focus(int? focusAbsolute, int? focusVelocity);

        Task<ISet<IPreset>> GetPtzPresetsAsync();

        Task<bool> HasAddDigitalPresetPermission();

        Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description = null);

        Task<bool> HasAddPresetPermission();

        Task<bool> AddPreset(int index);

        Task<bool> HasTriggerPresetPermission();

        Task TriggerPreset(int index);

        Task<ISet<IPreset>> GetPtzPatternsAsync();

        Task<bool> HaltPatterns();

        Task RefreshPresetsAndPatterns();

        Task Connect();

        Task Disconnect();

        Task Lock(TimeSpan? expireTime);

        Task Unlock();

        Task<ILockState> GetLockState();
    }
}
