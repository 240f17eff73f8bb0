namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A button of a confirmation dialog and the result it closes the dialog with.
    /// </summary>
    public class DialogButtonModel
    {
        public DialogButtonModel(string text, bool? result, bool isDefault = false, bool isCancel = false)
        {
            Text = text;
            Result = result;
            IsDefault = isDefault;
            IsCancel = isCancel;
        }

        public string Text { get; }

        public bool? Result { get; }

        public bool IsDefault { get; }

        public bool IsCancel { get; }
    }
}
