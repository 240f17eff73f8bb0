/*
 * Code-behind for the home view; it binds the given view model and, when the hyperlink is clicked,
 * opens the license terms window.
 */
using System.Windows;
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for InstallerHomeView.xaml
    /// </summary>
    public partial class InstallerHomeView : UserControl
    {
        public InstallerHomeView()
        {
            InitializeComponent();
        }
        public InstallerHomeView(InstallerHomeViewModel installerHomeViewModel)
        {
            this.DataContext = installerHomeViewModel;
            InitializeComponent();
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The license window is owned by MainWindow.mainWindow and centred on it; ShowDialog
            // blocks until it is closed.
            var showEulaView = new ShowEulaView(new ShowEulaViewModel())
            {
                Owner = MainWindow.mainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            showEulaView.ShowDialog();
        }
    }
}
