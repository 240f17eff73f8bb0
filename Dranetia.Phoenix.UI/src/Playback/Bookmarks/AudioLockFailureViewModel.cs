/*
 * Holds the state behind the audio lock failure dialog: the bookmark involved, an error message to
 * show, and a save choice that starts out true. The two editable values go through Set, so bound
 * controls see their changes.
 */
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public class AudioLockFailureViewModel : SeViewModelBase
    {
        private readonly BookmarkModel _bookmark;
        private string _errorMessage;
        private bool _saveIsChecked = true;

        public AudioLockFailureViewModel(BookmarkModel bookmark, string errorMessage)
        {
            _bookmark = bookmark;
            ErrorMessage = errorMessage;
            SaveIsChecked = true;
        }

        public BookmarkModel Bookmark => _bookmark;
        
        public bool SaveIsChecked {
            get => _saveIsChecked;
            set => Set(ref _saveIsChecked, value);
        }

        public string ErrorMessage {
            get => _errorMessage;
            set => Set(ref _errorMessage, value);
        }
    }
}
