/*
 * An MvvmLight message carrying one open-or-closed flag, which can also be changed after
 * construction.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    public class JumpToTimePopupChangeMessage : MessageBase
    {
        public bool IsOpen { get; set; }
        public JumpToTimePopupChangeMessage( bool isOpen )
        {
            IsOpen = isOpen;
        }
    }
}
