/*
 * Code-behind for the warning view; it binds the given view model and puts focus on the cancel
 * button once loaded.
 */
using BravaVia.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace BravaVia.Views
{
    public partial class MSAWarningView : UserControl
    {
        public MSAWarningView()
        {
            InitializeComponent();
        }
        public MSAWarningView(MSAWarningViewModel msaWarningViewModel)
        {
            DataContext = msaWarningViewModel;
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btnCancel.Focus();
        }
    }
}
