/*
 * Defines the contract between a bookmark editing view and its host. It carries permission flags
 * for adding, locking and adding private bookmarks, and the commands for the add popup (which
 * takes a ContextMenu), save, delete, cancel and thumbnail loading. It also holds the bookmark
 * being edited and whether the editor stays open.
 */
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Commands;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public interface IEditBookmarkView
    {
        bool HasAddBookmarkPermission { get; set; }
        bool HasLockBookmarkPermission { get; set; }
        bool HasAddPrivateBookmarkPermission { get; set; }
        IAsyncCommand<ContextMenu> ShowAddBookmarkPopupCommand { get; set; }
        IAsyncCommand SaveBookmarkCommand { get; set; }
        IAsyncCommand DeleteBookmarkCommand { get; set; }
        RelayCommand CancelBookmarkCommand { get; set; }
        IAsyncCommand LoadThumbnailCommand { get; set; }
        BookmarkModel EditBookmark { get; set; }
        bool EditBookmarkStaysOpen { get; set; }
    }
}
