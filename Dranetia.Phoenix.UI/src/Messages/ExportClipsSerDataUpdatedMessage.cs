using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// Notification message that the ExportClipsCache's clips have been updated and possibly need to be
    /// reconciled with whatever is currently being used in the RequiredList/MonitorSystemStatusRegistry.
    /// </summary>
    public class ExportClipsSerDataUpdatedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
    }
}
