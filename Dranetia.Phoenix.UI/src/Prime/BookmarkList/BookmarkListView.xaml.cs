using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.View;

namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
    /// <summary>
    /// BookmarkListView.xaml shows a listing of bookmarks as well as providing the mechanisms to involve filters, sorts
    /// and having access to a full list of actions that can be performed with or on a bookmark.
    /// </summary>
    public partial class BookmarkListView : SeViewBase
    {
        public BookmarkListView()
        {
            InitializeComponent();
            Loaded += BookmarkListView_Loaded;
        }

        void BookmarkListView_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as BookmarkListViewModel)?.InitializeBookmarksView();
        }

        private void BookmarkList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject dep = e.OriginalSource as DependencyObject;
            // Walks up from the clicked element to the nearest cell or column header.
            while ((dep != null) && !(dep is DataGridCell) && !(dep is DataGridColumnHeader))
            { dep = VisualTreeHelper.GetParent(dep); }
            // Double-clicks on a column header are swallowed so that they do not act on a row;
            // double-clicks on cells still go through.
            if (dep != null && dep is DataGridColumnHeader)
            { e.Handled = true; }
        }

        /// <summary>
        /// The "from" calendar sets the start of the date filter and keeps its end.
        /// </summary>
        private void StartCalendar_SelectDateTime(object sender, DateTimeEventArgs e)
        {
            if (DataContext is BookmarkListViewModel viewModel)
            {
                viewModel.DateTimeFilter = new DateTimeRangeNullable(e.DateTime, viewModel.DateTimeFilter?.End);
            }
        }

        /// <summary>
        /// The "to" calendar sets the end of the date filter and keeps its start.
        /// </summary>
        private void EndCalendar_SelectDateTime(object sender, DateTimeEventArgs e)
        {
            if (DataContext is BookmarkListViewModel viewModel)
            {
                viewModel.DateTimeFilter = new DateTimeRangeNullable(viewModel.DateTimeFilter?.Start, e.DateTime);
            }
        }

        private void Calendar_CloseCalendarPopup(object sender, EventArgs e)
        {
            startDateButton.IsChecked = false;
            endDateButton.IsChecked = false;
        }

        /// <summary>
        /// Closing the edit popup by any means cancels the edit. Nothing happens when the
        /// DataContext is not an IEditBookmarkView.
        /// </summary>
        private void BookmarkEditPopup_Closed(object sender, EventArgs e)
        {
            (DataContext as IEditBookmarkView)?.CancelBookmarkCommand.Execute(null);
        }
    }
}
