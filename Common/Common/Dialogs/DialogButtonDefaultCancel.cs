namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// The one button of a dialog that only informs: both default and cancel.
    /// </summary>
    public class DialogButtonDefaultCancel : DialogButtonModel
    {
        public DialogButtonDefaultCancel(string text)
            : base(text, false, true, true)
        {
        }
    }
}
