/*
 * Code-behind for the modify-installation view; the overloaded constructor only assigns the view
 * model as DataContext before loading the XAML.
 */
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for ModifyInstallationView.xaml
    /// </summary>
    public partial class ModifyInstallationView : UserControl
    {
    
        public ModifyInstallationView()
        {
        
            InitializeComponent();
        }
        public ModifyInstallationView(ModifyInstallationViewModel modifyInstallationView)
        {
            this.DataContext = modifyInstallationView;
            InitializeComponent();
        }
        
    }
}
