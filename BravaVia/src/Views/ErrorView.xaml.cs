/*
 * Code-behind for the error view; it optionally takes its view model as DataContext before the
 * XAML loads and puts focus on the exit button once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using BravaVia.Resources.ResourceStrings;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for ErrorView.xaml
    /// </summary>
    public partial class ErrorView : UserControl
    {
        public ErrorView()
        {
            InitializeComponent();
        }
        public ErrorView(ErrorViewModel errorviewmodel)
        {
            this.DataContext = errorviewmodel;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btnExit.Focus();
        }
    }
}
