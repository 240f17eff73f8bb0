/*
 * Starts the thumbnail load of the BookmarkHoverViewModel set as DataContext once the control has
 * loaded, and logs any failure at debug level.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public partial class BookmarkHoverView : UserControl
    {
        public BookmarkHoverView()
        {
            InitializeComponent();
            Loaded += BookmarkHoverView_Loaded;
        }

        private async void BookmarkHoverView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing awaits this async void handler, so any failure from the load is caught
                // and logged here rather than escaping.
                await (DataContext as BookmarkHoverViewModel)?.LoadThumbnailCommand.ExecuteAsync(null);
            }
            catch (Exception exc)
            {
                Log.DebugException(exc);
            }
        }
    }
}
