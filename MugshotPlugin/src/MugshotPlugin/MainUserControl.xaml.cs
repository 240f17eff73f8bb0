using System.Windows;
using System.Windows.Controls;

namespace MugshotPlugin
{
    /// <summary>
    /// The slideshow; its data context is the PluginModel, which the buttons drive.
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        public MainUserControl()
        {
            InitializeComponent();
        }

        private PluginModel Model => DataContext as PluginModel;

        private void Previous_Click(object sender, RoutedEventArgs e) => Model?.ShowPrevSlide();

        private void Play_Click(object sender, RoutedEventArgs e) => Model?.Play();

        private void Pause_Click(object sender, RoutedEventArgs e) => Model?.Pause();

        private void Folder_Click(object sender, RoutedEventArgs e) => Model?.ChangePicDirectory();
    }
}
