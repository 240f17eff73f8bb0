/*
 * Lists the export's clips. It forwards clip selection from the inner list as its own event, and
 * keeps the clip bound to CurrentClip scrolled into view.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.ExportPlayer.Controls.ExportPlayback;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    /// <summary>
    /// Interaction logic for ExportPlaylistView.xaml
    /// </summary>
    public partial class ExportPlaylistView : UserControl
    {
        public ExportPlaylistView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with this view as sender, not the inner list, so subscribers see the playlist
        /// view itself.
        /// </summary>
        public event System.EventHandler<ClipSelectedEventArgs> ClipSelected;

        private void ListView_ClipSelected(object sender, ClipSelectedEventArgs e)
        {
            ClipSelected?.Invoke(this, e);
        }

        public ExportClipModel CurrentClip
        {
            get { return (ExportClipModel) GetValue(CurrentClipProperty); }
            set { SetValue(CurrentClipProperty, value); }
        }

        /// <summary>
        /// The static callback forwards each change to the instance method below.
        /// </summary>
        public static readonly DependencyProperty CurrentClipProperty =
            DependencyProperty.Register("CurrentClip", typeof(ExportClipModel), typeof(ExportPlaylistView),
                new FrameworkPropertyMetadata(null, CurrentClipPropertyChanged));

        /// <summary>
        /// Skips scrolling when the clip was cleared to null or the named list is not yet
        /// available.
        /// </summary>
        private void CurrentClipPropertyChanged()
        {
            if (CurrentClip != null && clipsListView != null)
            {
                // For example, when playback moves to a clip further down the list, the list
                // scrolls so that clip becomes visible.
                clipsListView.ScrollIntoView(CurrentClip);
            }
        }

        private static void CurrentClipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ExportPlaylistView)?.CurrentClipPropertyChanged();
        }
    }
}
