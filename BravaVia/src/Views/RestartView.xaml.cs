/*
 * Code-behind for the restart view; the overload binds the view model as DataContext, and once
 * loaded, focus moves to the restart button.
 */
using System.Windows;
using System.Windows.Controls;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for RestartView.xaml
    /// </summary>
    public partial class RestartView : UserControl
    {
        public RestartView()
        {
            InitializeComponent();
        }
        public RestartView(RestartViewModel restartViewModel)
        {
            this.DataContext = restartViewModel;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btnRestart.Focus();
        }
    }
}
