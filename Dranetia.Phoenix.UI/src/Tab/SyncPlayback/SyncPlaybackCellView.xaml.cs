/*
 * Plays a selection-denied animation on a cell view when a SyncPlaybackDeniedMessage is sent with
 * the view's DataContext as its token. It registers on Loaded and unregisters on Unloaded.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class SyncPlaybackDeniedMessage : MessageBase
    {

    }

    /// <summary>
    /// Interaction logic for SyncPlaybackCellView.xaml
    /// </summary>
    public partial class SyncPlaybackCellView : UserControl
    {
        private readonly Storyboard _selectionDeniedStoryboard;

        public SyncPlaybackCellView()
        {
            InitializeComponent();
            Loaded += SyncPlaybackCellView_Loaded;
            Unloaded += SyncPlaybackCellView_Unloaded;
            _selectionDeniedStoryboard = (Storyboard)FindResource("SelectionDeniedStoryboard");
        }

        private void SyncPlaybackCellView_Loaded(object sender, RoutedEventArgs e)
        {
            // The token is the DataContext at load time. If the DataContext changes later, the old
            // token stays until the view loads again.
            Messenger.Default.Register<SyncPlaybackDeniedMessage>(this, DataContext, SyncPlaybackDeniedMessageReceived);
        }

        private void SyncPlaybackCellView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unregister(this) removes every registration of this view, not just this message
            // type.
            Messenger.Default.Unregister(this);
        }

        private void SyncPlaybackDeniedMessageReceived(SyncPlaybackDeniedMessage msg)
        {
            _selectionDeniedStoryboard.Begin();
        }
    }
}
