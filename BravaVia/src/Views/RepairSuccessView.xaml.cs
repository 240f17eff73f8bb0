/*
 * Code-behind for the repair-success view. It binds its view model before InitializeComponent, and
 * on load gives focus to the restart button.
 */
using System.Windows;
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for RepairSuccessView.xaml
    /// </summary>
    public partial class RepairSuccessView : UserControl
    {
        public RepairSuccessView()
        {
            InitializeComponent();
        }
        public RepairSuccessView(RepairSuccessViewViewModel installationSuccess) 
        { 
            this.DataContext = installationSuccess;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            btnRestart.Focus();
        }
    }
}
