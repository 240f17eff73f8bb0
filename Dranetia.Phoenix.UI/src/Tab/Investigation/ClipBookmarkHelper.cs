using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Specialized Helper class for adding and editing clip bookmarks on the investigation tab.
    ///
    /// 1.  Context menu on a video cell to add a new bookmark to the cell's clip. The data source is taken
    ///     from the clip overlay, or from the selected cell when it takes part in sync playback.
    ///     -- ExecuteShowAddBookmarkPopupCommand()
    /// 2.  New bookmarks are shown as temporary bookmarks on the matching cell until they are saved.
    /// 3.  GetBookmarkIconAtTime() finds the bookmark icon near a clicked time inside the cell overlay.
    /// </summary>
    public class ClipBookmarkHelper : EditBookmarkHelperBase
    {
        private readonly InvestigationTabViewModel _tabViewModel;

        public ClipBookmarkHelper(IBookmarkManager bookmarkManager,
                                  InvestigationTabViewModel viewModel,
                                  IModalDialogService modalDialogService,
                                  ICustomUiComponent customUiComponent)
            : base(bookmarkManager, viewModel, modalDialogService, customUiComponent)
        {
            _tabViewModel = viewModel;
#pragma warning disable CS4014
            // Permissions load in the background without being awaited, so the constructor returns
            // before the permission state is known.
            SetHasBookmarkPermissionsAsync(null).RunAsync();
#pragma warning restore CS4014
        }

        protected override async Task ExecuteShowAddBookmarkPopupCommand(ContextMenu contextMenu)
        {
            // ContextMenu.PlacementTarget is set to the clip overlay to find the data source.
            ISerDataSource dataSource = contextMenu is { PlacementTarget: Grid { DataContext: IClipModel clip } }
                                            ? clip.SerDataSource
                                            : null;

            // The overlay gave no data source, so fall back to the selected cell. It is used only
            // when it belongs to the current sync playback group.
            if (dataSource == null)
            {
                // Use the selected cell if it's in sync playback.
                if (_tabViewModel.FindSelected() is VideoCellViewModelBase { } cell
                 && _tabViewModel.CurrentSyncPlaybackManager != null
                 && _tabViewModel.CurrentSyncPlaybackManager.SyncPlaybackGroup.Contains(cell))
                {
                    dataSource = cell.DataSource;
                }
            }

            // Neither the overlay nor a synced selected cell gave a source, so no bookmark is
            // created.
            if (dataSource == null)
            {
                Log.Warn("null DataSource");
                return;
            }

            // The new bookmark is placed at the last time the mouse pointed at on the timeline.
            var newBookmark = await CreateNewBookmarkAsync(dataSource,
                                                           _tabViewModel.GetLatestMouseTime());
            AddTemporaryBookmark(newBookmark);
        }

        /// <summary>
        /// Add the given bookmark to the proper cell as a temporary bookmark.
        /// </summary>
        protected override void AddTemporaryBookmark(BookmarkModel bookmark)
        {
            VideoCellViewModelBase cellVm = _tabViewModel.CellViewModels.OfType<VideoCellViewModelBase>()
                                                         .FirstOrDefault(c => string.Equals(c.DataSource?.ID,
                                                                                            bookmark.DataSourceId));
            // No open cell shows this data source, so the bookmark is not displayed.
            if (cellVm == null)
            {
                return;
            }

            // Only one temporary bookmark exists at a time across all cells, so earlier ones are
            // cleared before the new one is added. This happens after the cell check, so an
            // unmatched bookmark leaves the existing temporary bookmarks in place.
            RemoveTemporaryBookmarks();

            cellVm.DataSourceViewModel.TemporaryBookmarks.Add(bookmark);
        }

        /// <summary>
        /// Remove all temporary bookmarks from the view model
        /// </summary>
        protected override void RemoveTemporaryBookmarks()
        {
            _tabViewModel.CellViewModels.OfType<VideoCellViewModelBase>()
                         .Select(vcvm => vcvm.DataSourceViewModel)
                         .ForEach(dsm => dsm.TemporaryBookmarks.Clear());
        }

        protected override Task<BitmapSource> LoadThumbnailAsync()
        {
            ISerDataSource dataSource = null;
            // Only a temporary bookmark is looked up against the open cells. For a saved bookmark
            // the data source stays null and the manager is left to resolve it.
            if (_viewModel.EditBookmark is { IsTemporary: true })
            {
                dataSource = _tabViewModel.CellViewModels.OfType<VideoCellViewModelBase>()
                                          .Select(vcvm => vcvm.DataSource)
                                          .FirstOrDefault(ds => ds?.ID == _viewModel.EditBookmark.DataSourceId);
            }

            return _bookmarkManager.GetBookmarkThumbnailAsync(_viewModel.EditBookmark,
                                                              dataSource);
        }

        /// <summary>
        /// Get the bookmark icon for the bookmark, if any, at the cell click time i.e. when the user right-clicks inside the cell overlay.
        /// </summary>
        public BookmarkIcon GetBookmarkIconAtTime(IDataSourceViewModel dataSource, DateTime clickTime, MouseButtonEventArgs e)
        {
            BookmarkIcon retval = null;

            // Search within a fiftieth of the clip duration on either side of the click time.
            long threshold = dataSource.ClipRange.Duration.Ticks / 50;
            // For example, a 10-minute clip gives a threshold of 12 seconds, so the search range
            // spans 24 seconds around the click. A zero-length clip gives a threshold of zero and
            // only an exact time match.
            var range = new DateTimeRange(clickTime.AddTicks(-threshold),
                                          clickTime.AddTicks(threshold));

            Log.Debug($"{dataSource.SerDataSource.Name}: clickTime={clickTime} range={range}");

            // The first match wins: a bookmark whose time falls in the range, or a locked bookmark
            // whose lock span overlaps it. A lock therefore makes a bookmark clickable across its
            // whole locked span, not just near its time.
            BookmarkModel bookmark = dataSource.Bookmarks.Cast<BookmarkModel>().ToList()
                                               .FirstOrDefault(bm => range.Contains(bm.Time) ||
                                                                                    (bm.IsLocked &&
                                                                                     bm.Lock.TimeRange.Intersects(range)));
            if (bookmark == null)
            {
                return retval;
            }

            // Walking the visual tree can fail on an unexpected layout or a non-element event
            // source; any failure is logged and treated as "no icon found".
            try
            {
                // Find the icon by walking the visual tree
                Grid cell = (e.Source as FrameworkElement).FindVisualParent<ItemsControl>()
                                                          .FindVisualParent<Grid>();

                if (cell != null)
                {
                    // Only the items control with this name holds the clip bookmark icons; a cell
                    // with no such child yields no icon.
                    ItemsControl itemsControl = cell.Children.OfType<ItemsControl>()
                                                    .FirstOrDefault(ic => ic.Name == "PART_ClipBookmarksItemsControl");
                    if (itemsControl != null)
                    {
                        for (int i = 0; i < itemsControl.Items.Count; i++)
                        {
                            // Containers exist only for generated items, so an item not yet
                            // realized gives a null container and its icon is skipped by the
                            // null-conditional check.
                            BookmarkIcon icon = (itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as ContentPresenter).FindChild<BookmarkIcon>("bookmarkIcon");

                            if (bookmark.Id == (icon?.DataContext as BookmarkIconViewModel)?.Bookmark.Id)
                            {
                                retval = icon;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            return retval;
        }
    }
}
