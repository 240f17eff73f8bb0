/*
 * Code-behind for the advanced options view. The view-model constructor sets DataContext before
 * InitializeComponent, so bindings resolve against the view model from the first load. On load,
 * focus goes to the OK button, and the folder text box fills itself with the default path whenever
 * it becomes empty.
 */
using System.Windows;
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for AdvancedInstallationOptionView.xaml
    /// </summary>
    public partial class AdvancedInstallationOptionView : UserControl
    {
        public AdvancedInstallationOptionView()
        {
            InitializeComponent();
        }
        public AdvancedInstallationOptionView(AdvancedInstallationOptionViewModel idvancedInstallationOptionViewModel)
        {
            this.DataContext = idvancedInstallationOptionViewModel;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            OkButton.Focus();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void txtbxInstallationDirectory_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit that empties the box, including the view model clearing the field after a
            // rejected folder, puts the default path back.
            if (string.IsNullOrEmpty(txtbxInstallationDirectory.Text))
            {
                txtbxInstallationDirectory.Text = @"C:\Program Files\Dranetia\VideoXpert\VxOpsCenter";
            }
        }
    }
}
