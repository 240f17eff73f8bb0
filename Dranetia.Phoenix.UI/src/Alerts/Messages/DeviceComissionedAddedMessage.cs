using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    /// <summary>
    /// Sent when a commissioned device is added, identified only by its ID.
    /// </summary>
    public class DeviceComissionedAddedMessage : MessageBase
    {
        /// <summary>
        /// The id of the device that was added.
        /// </summary>
        public string DeviceId { get; private set; }

        public DeviceComissionedAddedMessage(string deviceId)
        {
            DeviceId = deviceId;
        }
    }
}
