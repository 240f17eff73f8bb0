/*
 * Code-behind for the installation-success view. The overload sets the view model as DataContext
 * before InitializeComponent, and on load the finish-and-close button gets focus.
 */
using System.Windows;
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for InstallationSuccess.xaml
    /// </summary>
    public partial class InstallationSuccess : UserControl
    {
        public InstallationSuccess()
        {
            InitializeComponent();
        }
        public InstallationSuccess(InstallationSuccessViewModel installationSuccess) 
        { 
            this.DataContext = installationSuccess;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            btnFinishClose.Focus();
        }
    }
}
