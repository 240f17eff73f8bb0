using GalaSoft.MvvmLight.Messaging;
namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// This messaging is used for avoiding a weird windows bug where hitting 'enter' while your mouse
    /// is over a button results in both the button's ManipulationEnded event and the window's PreviewKeyDown
    /// event being fired, which causes the dialog to close twice and can even reopen a second time.
    /// </summary>
    public class DialogEnterMessage : MessageBase
    {
        /// <summary>
        /// Settable, so a receiver can change it after sending.
        /// </summary>
        public bool IsOpen { get; set; }

        public DialogEnterMessage( bool isOpen )
        {
            IsOpen = isOpen;
        }
    }
}
