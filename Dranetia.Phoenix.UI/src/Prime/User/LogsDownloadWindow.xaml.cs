/*
 * Window whose closing first tells its view model, if the DataContext is one, to cancel log
 * gathering that is still running, then lets normal closing go on.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public partial class LogsDownloadWindow
    {
        public LogsDownloadWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var logsDownloadWindowViewModel = DataContext as LogsDownloadWindowViewModel;
            logsDownloadWindowViewModel?.Cancel();

            base.OnClosing(e);
        }
    }
}
