/*
 * An empty MvvmLight message whose arrival, not any payload, is the signal.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    public class CloseJumpToTimePopupMessage : MessageBase
    {
    }
}
