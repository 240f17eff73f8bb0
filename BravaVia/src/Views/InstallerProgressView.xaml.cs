/*
 * Code-behind for the progress view; the overloaded constructor only sets the view model as
 * DataContext before loading the XAML.
 */
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for InstallerProgressView.xaml
    /// </summary>
    public partial class InstallerProgressView : UserControl
    {
    
        public InstallerProgressView()
        {
            InitializeComponent();
        }
        public InstallerProgressView(InstallerProgressViewModel installerProgressViewModel)
        {
            this.DataContext = installerProgressViewModel;
            InitializeComponent();
        }
        
    }
}
