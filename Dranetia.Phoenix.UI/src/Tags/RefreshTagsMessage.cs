using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tags
{
    /// <summary>
    /// Sent when the tags window closes after tags were changed, so the lists that show tags
    /// (source list, bookmark list) reload them.
    /// </summary>
    public class RefreshTagsMessage : MessageBase
    {
    }
}
