/*
 * Splash window that attaches per-monitor DPI handling before loading its XAML, then binds to the
 * view model it is given.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Startup
{
    public partial class SplashScreen : Window
    {
        private readonly SplashScreenViewModel _viewModel;

        public SplashScreen(SplashScreenViewModel viewModel)
        {
            new Common.PerMonitorDpi.PerMonitorDpiBehavior(this);

            _viewModel = viewModel;
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
