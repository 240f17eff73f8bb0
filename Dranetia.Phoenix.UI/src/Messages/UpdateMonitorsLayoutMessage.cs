/*
 * An empty MvvmLight message; its type alone is the signal.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    public class UpdateMonitorsLayoutMessage : MessageBase
    {
    }
}
