/*
 * A message with no payload; receiving it is the whole signal.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    public class SelectedCellInputModeChangedMessage : MessageBase
    {
    }
}
