/*
 * Draws each bookmark twice, on two canvases taken from the scrubber: a sized icon on the expanded
 * canvas, and a thin rectangle as tall as the collapsed canvas. The icon's view model carries the
 * bookmark, and the rectangle's Tag holds the bookmark Id, which is how the two are paired later.
 * DrawBookmarks is the entry point. It gathers the view model's bookmarks plus the first temporary
 * bookmark. It then either clears both canvases and draws everything, or keeps the existing icons:
 * icons whose bookmark is gone are dropped, and the rest are moved in place by RedrawBookmark.
 * Only bookmarks left in the pending list reach DrawBookmark, which creates new elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.View
{
    public class BookmarkDrawHelper : ScrubberHelperUI
    {
        #region Constants
        /// <summary>
        /// Unlocked icons are 10 pixels wide, centred on the bookmark time, so they extend 5 pixels
        /// to each side.
        /// </summary>
        private static readonly double _EXPANDED_ICON_WIDTH = 10.0;
        private static readonly double _EXPANDED_ICON_HEIGHT = 12.0;
        private static readonly double _EXPANDED_LOCKED_ICON_HEIGHT = 10.0;
        /// <summary>
        /// Collapsed markers are 2 pixels wide, centred the same way, 1 pixel to each side.
        /// </summary>
        private static readonly double _COLLAPSED_ICON_WIDTH = 2.0;
        #endregion
        #region Private members
        private readonly Canvas _expandedCanvas;
        private readonly Canvas _collapsedCanvas;
        private readonly Brush _collapseBookmarkFillBrush;
        private readonly IBookmarkManager _bookmarkManager;
        #endregion
        #region Constructor
        public BookmarkDrawHelper(PlaybackScrubberV2 playbackScrubber, IBookmarkManager bookmarkManager)
            : base(playbackScrubber)
        {
            _expandedCanvas = playbackScrubber.bookmarksExpandedCanvas;
            _collapsedCanvas = playbackScrubber.bookmarksCollapsedCanvas;

            // The `as` cast yields null when the resource is not a Brush, and the collapsed
            // rectangles then get no fill.
            _collapseBookmarkFillBrush = FindResource("ScrubberCollapseBookmarkFillBrush") as Brush;

            _bookmarkManager = bookmarkManager;
        }
        #endregion

        #region Internal Functions
        /// <summary>
        /// DrawBookmarks
        /// </summary>
        internal void DrawBookmarks(bool cacheBookmarks = false)
        {
            // Kept outside the block because a non-null temporary bookmark forces the incremental
            // path even when cacheBookmarks is false.
            BookmarkModel temporaryBookmark = null;

            // Returning here leaves both canvases exactly as they were, stale markers included.
            if (ViewModel == null || ViewModel.Bookmarks == null)
            {
                return;
            }

            // Make a list from the current viewModel's bookmark list
            List<BookmarkModel> allBookmarks = ViewModel.Bookmarks.Values.ToList();

            // Only the first temporary bookmark is drawn, and only when a data source view model
            // exists.
            if (ViewModel.DataSourceViewModel != null)
            {
                // If there's a temporary bookmark, add to the list
                temporaryBookmark = ViewModel.DataSourceViewModel.TemporaryBookmarks.FirstOrDefault();
                if (temporaryBookmark != null)
                {
                    allBookmarks.Add(temporaryBookmark);
                }
            }

            // Remove and redraw bookmarks that exist on the canvases and that have changed.
            if (cacheBookmarks || temporaryBookmark != null)
            {
                // ToList takes a snapshot, because the loop removes children from the canvas and
                // enumerating Children while it changes would throw.
                List<BookmarkIcon> existingBookmarkIcons = _expandedCanvas.Children.OfType<BookmarkIcon>().ToList();

                int reDrawnBookmarks = 0;
                foreach (BookmarkIcon bookmarkIcon in existingBookmarkIcons)
                {
                    // Icons whose bookmark is no longer listed are removed along with their marker.
                    BookmarkIconViewModel iconViewModel = bookmarkIcon.DataContext as BookmarkIconViewModel;
                    // Staleness is judged by Id. Icons with no view model or no bookmark fall
                    // through to RedrawBookmark instead.
                    if (iconViewModel != null && iconViewModel.Bookmark != null &&
                        !allBookmarks.Any(b => b != null && string.Equals(b.Id, iconViewModel.Bookmark.Id)))
                    {
                        _expandedCanvas.Children.Remove(bookmarkIcon);
                        Rectangle staleRectangle = _collapsedCanvas.Children.OfType<Rectangle>()
                            .FirstOrDefault(rect => string.Equals(rect.Tag as string, iconViewModel.Bookmark.Id));
                        if (staleRectangle != null)
                        {
                            _collapsedCanvas.Children.Remove(staleRectangle);
                        }
                        continue;
                    }

                    // A false result leaves the bookmark in allBookmarks, so it is drawn afresh by
                    // DrawBookmark below.
                    if (RedrawBookmark(bookmarkIcon))
                    {
                        ++reDrawnBookmarks;

                        // remove the bookmark from the list so it's not redrawn
                        try
                        {
                            BookmarkModel bookmark = ((BookmarkIconViewModel)bookmarkIcon.DataContext).Bookmark;
                            // List.Remove drops the first entry equal to the icon's model, so that
                            // bookmark is not drawn a second time.
                            allBookmarks.Remove(bookmark);
                        }
                        catch (Exception e)
                        {
                            Log.DebugException(e);
                        }
                    }
                }
            }
            else
            {
                // The full rebuild path: both canvases are emptied and every listed bookmark is
                // drawn new.
                Clear();
            }

            // Draw all other bookmarks that aren't redrawn
            allBookmarks.ForEach(bookmark => DrawBookmark(bookmark));
        }
        #endregion
        #region Helper Functions
        /// <summary>
        /// DrawBookmark
        /// </summary>
        /// <param name="bookmark"></param>
        private void DrawBookmark(BookmarkModel bookmark)
        {
            if (ViewModel == null || PlaybackScrubber == null || bookmark == null)
            {
                return;
            }

            try
            {
                // draw expanded bookmark
                BookmarkIcon bookmarkIcon = new BookmarkIcon();

                double halfWidth = _EXPANDED_ICON_WIDTH / 2;
                // Example: a bookmark time mapped to pixel 100 gives left 95 and right 105.
                double start = PlaybackScrubber.DateTimeToPixel(bookmark.Time);
                double left = start - halfWidth;
                double right = start + halfWidth;

                if (bookmark.IsLocked)
                {
                    // A lock with both ends known stretches the icon over the lock range, with its
                    // left edge at the lock start rather than centred on the bookmark. Example:
                    // lock pixels 80 to 130 give left 80 and width 50, but never less than
                    // MinWidth.
                    if (bookmark.Lock.TimeRange.Start != null &&
                        bookmark.Lock.TimeRange.End != null)
                    {
                        // Scale to show beginning and end of lock
                        left = PlaybackScrubber.DateTimeToPixel(bookmark.Lock.TimeRange.Start.Value);
                        right = PlaybackScrubber.DateTimeToPixel(bookmark.Lock.TimeRange.End.Value);
                        bookmarkIcon.Width = Math.Max(bookmarkIcon.MinWidth, right - left);
                        bookmarkIcon.Height = _EXPANDED_LOCKED_ICON_HEIGHT;
                    }
                    else
                    {
                        bookmarkIcon.Width = _EXPANDED_ICON_WIDTH;
                        bookmarkIcon.Height = _EXPANDED_ICON_HEIGHT;
                    }
                }
                else
                {
                    bookmarkIcon.Width = _EXPANDED_ICON_WIDTH;
                    bookmarkIcon.Height = _EXPANDED_ICON_HEIGHT;
                }

                Canvas.SetLeft(bookmarkIcon, left);
                Canvas.SetTop(bookmarkIcon, 0.0);

                // The view model is what DrawBookmarks and RedrawBookmark later read to match this
                // icon to its bookmark.
                bookmarkIcon.DataContext = new BookmarkIconViewModel(bookmark, _bookmarkManager);
                _expandedCanvas.Children.Add(bookmarkIcon);

                // draw collapsed bookmark icon
                Rectangle collapsedBookmarkRectangle = new Rectangle();
                // The Id in Tag is the only link RedrawBookmark and DrawBookmarks use to find this
                // rectangle again.
                collapsedBookmarkRectangle.Tag = bookmark.Id;

                // Example: pixel 100 gives a collapsed left edge of 99.
                left = start - _COLLAPSED_ICON_WIDTH / 2;
                right = start + _COLLAPSED_ICON_WIDTH / 2;

                Canvas.SetLeft(collapsedBookmarkRectangle, left);
                Canvas.SetTop(collapsedBookmarkRectangle, 0.0);
                collapsedBookmarkRectangle.Width = _COLLAPSED_ICON_WIDTH;
                // The height is read from the canvas now, so a later change to the canvas height
                // does not resize existing rectangles.
                collapsedBookmarkRectangle.Height = _collapsedCanvas.Height;
                collapsedBookmarkRectangle.Fill = _collapseBookmarkFillBrush;
                _collapsedCanvas.Children.Add(collapsedBookmarkRectangle);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        ///  Redraws a bookmark on the canvas. Returns false if the icon should be removed altogether
        /// </summary>
        private bool RedrawBookmark(BookmarkIcon bookmarkIcon)
        {
            var retVal = true;

            // This return comes before the removal block at the end, so such an icon is not taken
            // off the canvas here.
            if (bookmarkIcon == null || !(bookmarkIcon.DataContext is BookmarkIconViewModel))
            {
                return false;
            }

            var bmkModel = ((BookmarkIconViewModel)bookmarkIcon.DataContext).Bookmark;
            Rectangle bmkRectangle = null;
            if (bmkModel == null)
            {
                retVal = false;
            }
            else
            {
                bmkRectangle = _collapsedCanvas.Children
                                                .OfType<Rectangle>()
                                                .FirstOrDefault(rect => string.Equals(rect.Tag as string, bmkModel.Id));

                // A missing partner rectangle, or a time outside the inclusive StartRange to
                // EndRange window, makes the pair be removed rather than moved.
                if ((bmkRectangle == null) ||   // collapsed rectangle wasn't found 
                    (bmkModel.Time > ViewModel.EndRange) ||
                    (bmkModel.Time < ViewModel.StartRange))
                {
                    retVal = false;
                }
                else
                {
                    // Update position
                    double halfWidth = _EXPANDED_ICON_WIDTH / 2;
                    double start = PlaybackScrubber.DateTimeToPixel(bmkModel.Time);

                    double left = start - halfWidth;
                    double right = start + halfWidth;

                    // The same sizing rules as DrawBookmark, so a redrawn icon matches a freshly
                    // drawn one.
                    if (bmkModel.IsLocked)
                    {
                        if (bmkModel.Lock.TimeRange.Start != null &&
                            bmkModel.Lock.TimeRange.End != null)
                        {
                            // Scale rectangle to show beginning and end of lock
                            left = PlaybackScrubber.DateTimeToPixel(bmkModel.Lock.TimeRange.Start.Value);
                            right = PlaybackScrubber.DateTimeToPixel(bmkModel.Lock.TimeRange.End.Value);
                            bookmarkIcon.Width = Math.Max(bookmarkIcon.MinWidth, right - left);
                            bookmarkIcon.Height = _EXPANDED_LOCKED_ICON_HEIGHT;
                        }
                        else
                        {
                            bookmarkIcon.Width = _EXPANDED_ICON_WIDTH;
                            bookmarkIcon.Height = _EXPANDED_ICON_HEIGHT;
                        }
                    }
                    else
                    {
                        bookmarkIcon.Width = _EXPANDED_ICON_WIDTH;
                        bookmarkIcon.Height = _EXPANDED_ICON_HEIGHT;
                    }

                    // Only the horizontal position is updated; Top keeps the value it got when the
                    // icon was first drawn.
                    Canvas.SetLeft(bookmarkIcon, left);

                    // update collapsed bookmark icon     
                    left = start - _COLLAPSED_ICON_WIDTH / 2;
                    // The rectangle is only moved sideways; its height stays as first drawn.
                    Canvas.SetLeft(bmkRectangle, left);
                }
            }

            // Both halves of the pair are removed together, so neither canvas keeps an orphan
            // element.
            if(retVal == false)
            {
                _expandedCanvas.Children.Remove(bookmarkIcon);
                if (bmkRectangle != null)
                {
                    _collapsedCanvas.Children.Remove(bmkRectangle);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Clear
        /// </summary>
        private void Clear()
        {
            // Every child of both canvases is removed, not only bookmark elements.
            _expandedCanvas.Children.Clear();
            _collapsedCanvas.Children.Clear();
        }
        #endregion
    }
}
