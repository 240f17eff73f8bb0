using System.Collections.Generic;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Older counterpart of IOCCHostGeneral: streams are started from camera strings, not
    /// LaunchContent.
    /// </summary>
    public interface IOCCHost1
    {
        void InitiateStreams(List<string> cameraList);

        void RegisterForOnScreenNotifications(bool send);

        void RegisterForThumbnailPreference(bool send);

        void StoreCredentials(string credentials);
    }
}
