/*
 * Backs one bookmark icon with delete and edit commands that do not change the bookmark itself:
 * each hands a flagged clone to an IEditBookmarkView host, which BookmarkIcon assigns once it has
 * found one. Both commands stay disabled until that host is set and the bookmark allows the
 * action. Assigning a host to a temporary bookmark that is already in edit mode starts editing
 * straight away.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Windows.Automation.Peers;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public class BookmarkIconViewModel : SeViewModelBase
    {
        private readonly BookmarkModel _bookmark;
        private readonly IBookmarkManager _bookmarkManager;

        /// <summary>
        /// Host that receives clones for editing or deleting; set from
        /// BookmarkIcon.SetupEditBookmarkViewModel.
        /// </summary>
        private IEditBookmarkView _editBookmarkViewModel;
        /// <summary>
        /// The clone most recently handed to the host, kept so this view model can bind to it as
        /// well.
        /// </summary>
        private BookmarkModel _editBookmark;

        public RelayCommand DeleteBookmarkCommand { get; private set; }
        public RelayCommand EditBookmarkCommand { get; private set; }

        public BookmarkIconViewModel(BookmarkModel bookmark, IBookmarkManager bookmarkManager)
        {
            _bookmark = bookmark;
            _bookmarkManager = bookmarkManager;
            DeleteBookmarkCommand = new RelayCommand(ExecuteConfirmDeleteBookmarkCommand, CanExecuteConfirmDeleteBookmarkCommand);
            EditBookmarkCommand = new RelayCommand(ExecuteEditBookmarkCommand, CanExecuteEditBookmarkCommand);

            // Performance issue: NEVER allow objects to be "cleaned up".  Look for this message in the
            // log file for performance information :  "BookmarkIconViewModel is not being cleaned up...".
            RequiresCleanup = false;
        }

        public BookmarkModel Bookmark => _bookmark;

        public BookmarkModel EditBookmark
        {
            get { return _editBookmark; }
            set
            {
                if (_editBookmark != value)
                {
                    _editBookmark = value;
                    NotifyPropertyChanged("EditBookmark");
                }
            }
        }

        /// <summary>
        /// BookmarkIcon doesn't allow you to edit the bookmark inline (no dependency on bookmark lane indicators).
        /// BookmarkIconViewModel supports this action by taking the underlining source of the edit popup and passing
        /// it along.
        /// </summary>
        public IEditBookmarkView EditBookmarkViewModel
        {
            get { return _editBookmarkViewModel; }
            set
            {
                // Editing starts automatically only on an actual change of host, so setting the
                // same host again does not reopen it.
                if (_editBookmarkViewModel != value)
                {
                    _editBookmarkViewModel = value;
                    NotifyPropertyChanged("EditBookmarkViewModel");
                    // A temporary bookmark still marked as editing opens its editor as soon as a
                    // host is available.
                    if (Bookmark.IsTemporary && Bookmark.IsEditing)
                    {
                        Log.Debug($"Automatically displaying {Bookmark} for editing");
                        EditBookmarkCommand.Execute(null);
                    }
                }
            }
        }

        #region Add/Edit/Delete/Notes/Clone Commands
        /// <summary>
        /// Requires a host as well as bookmark permission, so delete stays disabled until the view
        /// supplies one.
        /// </summary>
        private bool CanExecuteConfirmDeleteBookmarkCommand()
        {
            return (Bookmark != null) && (EditBookmarkViewModel != null) && Bookmark.CanDelete;
        }

        /// <summary>
        /// Confirms delete of previously saved bookmarks
        /// </summary>
        private void ExecuteConfirmDeleteBookmarkCommand()
        {
            // Delete only prepares a confirmation: the clone carries the delete prompt, a Confirm
            // response and both IsDeleting and IsEditing, and the host decides what happens next.
            var editBookmark = Bookmark.Clone() as BookmarkModel;
            editBookmark.SerenityResponse = Serenity.Interfaces.SaveBookmarkResultType.Confirm;
            editBookmark.EditErrorMessage = PhoenixStrings.BookmarkDeletePromptMessage;
            editBookmark.IsDeleting = true;
            editBookmark.IsEditing = true;
            editBookmark.IgnoreAudioLock = false;
            EditBookmarkViewModel.EditBookmark = editBookmark;
            EditBookmark = editBookmark;
        }

        /// <summary>
        /// Same host requirement as delete, with the bookmark's edit permission.
        /// </summary>
        private bool CanExecuteEditBookmarkCommand()
        {
            return (Bookmark != null) && (EditBookmarkViewModel != null) && Bookmark.CanEdit;
        }

        /// <summary>
		/// Deselect all media when edit mode is committed. This enables us to select the item being edited.
		/// </summary>
		private async void ExecuteEditBookmarkCommand()
        {
            // Cancels any edit or delete the host is already showing by clearing that clone's
            // flags and message and detaching it, so a new request does not stack on an old one.
            if (EditBookmarkViewModel.EditBookmark?.IsEditing == true)
            {
                EditBookmarkViewModel.EditBookmark.EditErrorMessage = null;
                EditBookmarkViewModel.EditBookmark.IsDeleting = false;
                EditBookmarkViewModel.EditBookmark.IgnoreAudioLock = false;
                EditBookmarkViewModel.EditBookmark.IsEditing = false;
                EditBookmarkViewModel.EditBookmark = null;
            }

            try
            {
                // Lazy properties are loaded before cloning so the clone carries them; if loading
                // or cloning fails, the error is logged and no new edit is opened.
                await _bookmarkManager.LoadLazyPropertiesAsync(Bookmark);
                var editBookmark = Bookmark.Clone() as BookmarkModel;
                editBookmark.SerenityResponse = Serenity.Interfaces.SaveBookmarkResultType.Confirm;
                editBookmark.EditErrorMessage = null;
                editBookmark.IsDeleting = false;
                editBookmark.IgnoreAudioLock = false;
                editBookmark.IsEditing = true;
                // Host and view model share the same clone, so changes made through either are
                // seen by both.
                EditBookmarkViewModel.EditBookmark = editBookmark;
                EditBookmark = editBookmark;
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }
        #endregion
    }
}
