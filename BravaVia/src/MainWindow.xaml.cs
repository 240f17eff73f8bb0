/*
 * The installer's single window publishes itself through a static field and takes the given view
 * model as its data context before loading its XAML. Closing it shuts down the dispatcher loop
 * that BootstrapperApplication.Run is blocked in. A left-button press lets the user drag it.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BravaVia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds the most recently constructed window; each constructor call overwrites it.
        /// </summary>
        public static MainWindow mainWindow;

        /// <summary>
        /// MainWindow
        /// </summary>
        /// <param name="viewModel"></param>
        public MainWindow(MainWindowViewModel viewModel)
        {
            mainWindow = this;
            DataContext = viewModel;
            InitializeComponent();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Ends Dispatcher.Run in BootstrapperApplication.Run, which then calls Engine.Quit.
            Dispatcher.InvokeShutdown();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }
    }
}
