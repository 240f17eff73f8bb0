/*
 * Code-behind for a dialog whose OK button closes it and hands the view model's save choice back
 * as the dialog result.
 */
using Dranetia.Phoenix.Common.Dialogs;
using System.Windows;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    /// <summary>
    /// Interaction logic for AudioLockFailureView.xaml
    /// </summary>
    public partial class AudioLockFailureView : HighVisibilityDialog
    {
        public AudioLockFailureView()
        {
            this.InitializeComponent();
        }

        public AudioLockFailureViewModel ViewModel => DataContext as AudioLockFailureViewModel;

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // With no AudioLockFailureViewModel as DataContext, the result becomes null rather
            // than true or false.
            DialogResult = ViewModel?.SaveIsChecked;
            Close();
        }
    }
}
