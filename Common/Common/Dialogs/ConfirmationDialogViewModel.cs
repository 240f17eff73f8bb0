using System.Collections.Generic;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A question or notice with its buttons.
    /// </summary>
    public class ConfirmationDialogViewModel : CommonViewModelBase
    {
        public ConfirmationDialogViewModel(string title, string message, IEnumerable<DialogButtonModel> buttons)
        {
            Title = title;
            Message = message;
            Buttons = new List<DialogButtonModel>(buttons);
        }

        public string Title { get; }

        public string Message { get; }

        public IReadOnlyList<DialogButtonModel> Buttons { get; }
    }
}
