/*
 * An empty MvvmLight message; receivers react to its type alone.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    public class DisconnectAllMessage : MessageBase
    {
    }
}
