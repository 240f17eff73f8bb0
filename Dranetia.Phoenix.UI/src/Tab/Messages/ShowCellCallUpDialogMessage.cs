using System.Windows.Input;

using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message to initiate a cell call up dialog, normally from a keyboard shortcut.
    /// </summary>
    public class ShowCellCallUpDialogMessage : MessageBase
    {
        /// <summary>
        /// Records the key that opened the dialog.
        /// </summary>
        public ShowCellCallUpDialogMessage(Key inputKey)
        {
            InputKey = inputKey;
        }

        public Key InputKey { get; set; }
    }
}
