using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// Base for the view models of dialog windows: their title, text and width.
    /// </summary>
    public class DialogViewModelBase : CommonViewModelBase
    {
        private string _dialogTitle;
        private string _dialogText;
        private double _dialogWidth;

        public string DialogTitle
        {
            get => _dialogTitle;
            set => Set(ref _dialogTitle, value);
        }

        public string DialogText
        {
            get => _dialogText;
            set => Set(ref _dialogText, value);
        }

        public double DialogWidth
        {
            get => _dialogWidth;
            set => Set(ref _dialogWidth, value);
        }

        /// <summary>
        /// Information or warning, for the dialog's look.
        /// </summary>
        public DialogStatus DialogStatus { get; set; }
    }
}
