/*
 * Code-behind for the uninstallation-success view. It sets the view model as DataContext before
 * the XAML loads, and moves focus to the close button when the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for UninstallationSuccess.xaml
    /// </summary>
    public partial class UninstallationSuccess : UserControl
    {
        public UninstallationSuccess()
        {
            InitializeComponent();
        }

        public UninstallationSuccess(UninstallationSuccessViewModel UninstallationSuccess)
        {
            this.DataContext = UninstallationSuccess;
            InitializeComponent();

        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            btnClose.Focus();
        }
    }
}
