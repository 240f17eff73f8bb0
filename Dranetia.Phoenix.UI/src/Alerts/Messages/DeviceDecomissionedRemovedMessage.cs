/*
 * MvvmLight message carrying the ID of a device that was removed. The ID is fixed at construction.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Alerts.Messages
{
    public class DeviceDecomissionedRemovedMessage : MessageBase
    {
        public string DeviceId { get; private set; }

        public DeviceDecomissionedRemovedMessage(string deviceId)
        {
            DeviceId = deviceId;
        }
    }
}
