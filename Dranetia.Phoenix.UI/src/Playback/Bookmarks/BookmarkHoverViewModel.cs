/*
 * Holds one bookmark for its hover popup and exposes a command that asks the bookmark manager for
 * that bookmark's thumbnail; BookmarkHoverView runs the command when it loads. Construction also
 * starts loading the bookmark's lazy properties without waiting for them. IsThumbnailVisible
 * starts true and raises a change notification only when its value actually changes.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public class BookmarkHoverViewModel : SeViewModelBase
    {
        private readonly BookmarkModel _bookmark;
        private readonly IBookmarkManager _bookmarkManager;
        private bool _thumbnailVisible = true;

        public BookmarkHoverViewModel(BookmarkModel bookmark, IBookmarkManager bookmarkManager)
        {
            _bookmark = bookmark;
            _bookmarkManager = bookmarkManager;
            LoadThumbnailCommand = new AsyncDelegateCommand(LoadThumbnailAsync);
            // The constructor does not wait for this load to finish.
            _bookmarkManager.LoadLazyPropertiesAsync(bookmark).RunAsync();
        }

        public AsyncDelegateCommand LoadThumbnailCommand { get; }

        public BookmarkModel Bookmark => _bookmark;

        public bool IsThumbnailVisible
        {
            get { return _thumbnailVisible; }
            set
            {
                if (_thumbnailVisible == value) return;
                _thumbnailVisible = value;
                NotifyPropertyChanged("IsThumbnailVisible");
            }
        }

        private async Task LoadThumbnailAsync()
        {
            // The value returned by the manager is not stored in this view model.
            await _bookmarkManager.GetBookmarkThumbnailAsync(Bookmark);
        }
    }
}
