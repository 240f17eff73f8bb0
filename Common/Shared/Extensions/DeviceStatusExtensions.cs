using Dranetia.Phoenix.Common.Resources;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.Extensions
{
    public static class DeviceStatusExtensions
    {
        /// <summary>
        /// The status as the source list shows it; a status without a text of its own shows its name.
        /// </summary>
        public static string GetUserFriendlyName(this DeviceStatus status)
        {
            switch (status)
            {
                case DeviceStatus.Online:
                    return PhoenixStrings.OnlineLabel;
                case DeviceStatus.Offline:
                    return PhoenixStrings.OfflineLabel;
                default:
                    return status.ToString();
            }
        }
    }
}
