using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Asks the tab window registered under the message's token to close.
    /// </summary>
    public class CloseWindowMessage : MessageBase
    {
    }
}
