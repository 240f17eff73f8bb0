using System.Windows;

namespace Dranetia.Phoenix.UI.MainWindow
{
    /// <summary>
    /// The application's main window: never seen, it keeps the application alive while the splash, login, prime and
    /// tab windows come and go.
    /// </summary>
    public class HiddenMainWindow : Window
    {
        public HiddenMainWindow()
        {
            Title = "Dranetia Phoenix";
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            ShowActivated = false;
            Width = 0;
            Height = 0;
            Left = -10000;
            Top = -10000;
        }
    }
}
