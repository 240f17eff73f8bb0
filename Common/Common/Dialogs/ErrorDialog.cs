using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// Shows an error: its message, and its details below it when there are any.
    /// </summary>
    public class ErrorDialog : DialogWindow
    {
        public ErrorDialog(ErrorDialogViewModel viewModel)
        {
            DataContext = viewModel;
            Title = viewModel.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            if (!double.IsNaN(viewModel.Width))
            {
                MaxWidth = viewModel.Width;
            }
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = viewModel.Message, TextWrapping = TextWrapping.Wrap });
            if (!string.IsNullOrEmpty(viewModel.Details))
            {
                panel.Children.Add(new TextBlock { Text = viewModel.Details, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) });
            }
            Content = panel;
        }
    }
}
