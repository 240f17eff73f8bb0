using System.Collections.Generic;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostGeneral
    {
        void LaunchContent(LaunchContent content);

        /// <summary>
        /// Takes a whole list, so several contents are launched in one call.
        /// </summary>
        void LaunchContentList(List<LaunchContent> contents);

        void RegisterForOnScreenNotifications(bool send);

        void RegisterForThumbnailPreference(bool send);

        void StoreCredentials(string credentials);
    }
}
