using System.Windows;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// What an error dialog shows: a title, a message, optional details, and where it opens.
    /// </summary>
    public class ErrorDialogViewModel : CommonViewModelBase
    {
        public ErrorDialogViewModel(string title, string message, string details = null, double width = double.NaN)
        {
            Title = title;
            Message = message;
            Details = details;
            Width = width;
        }

        public string Title { get; }

        public string Message { get; }

        public string Details { get; }

        public double Width { get; }

        public WindowStartupLocation WindowStartupLocation { get; set; } = WindowStartupLocation.CenterScreen;

        public Window DialogOwner { get; set; }
    }
}
