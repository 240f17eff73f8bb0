/*
 * An empty MvvmLight message; its type alone carries the meaning.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    public class ResetAllWarningsHintsMessage : MessageBase
    {
    }
}
