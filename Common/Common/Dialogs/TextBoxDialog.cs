using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// Shows a long text (e.g. an exception's) in a read-only text box that can be scrolled and copied from.
    /// </summary>
    public class TextBoxDialog : DialogWindow
    {
        public TextBoxDialog(string title, double width, double height, TextBoxDialogViewModel viewModel)
        {
            DataContext = viewModel;
            Title = title;
            Width = width;
            Height = height;
            Content = new TextBox
            {
                Text = viewModel.Text,
                IsReadOnly = true,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Margin = new Thickness(12)
            };
        }
    }
}
