using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// The text a <see cref="TextBoxDialog"/> shows.
    /// </summary>
    public class TextBoxDialogViewModel : CommonViewModelBase
    {
        public TextBoxDialogViewModel(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
