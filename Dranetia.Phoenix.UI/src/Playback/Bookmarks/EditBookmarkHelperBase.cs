/*
 * Drives the create, edit, cancel and delete workflow for one bookmark shown in an edit view
 * model. The constructor builds the commands and hands them to the view model, then listens for
 * EditBookmark changes so that only the bookmark currently being edited is watched for IsEditing,
 * HasErrors, IsDirty and Time changes. A save validates the bookmark first. A temporary bookmark
 * gets its audio and metadata locks before the bookmark itself is added, and the audio lock is
 * deleted again if the add fails. An existing bookmark has its associated locks removed, updated
 * or created before the edit is sent. Each outcome is written back onto the bookmark as a response
 * value and an error message, and success clears EditBookmark. Subclasses must supply the popup
 * and the temporary-bookmark handling.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    /// <summary>
    /// Base class for Edit Bookmark helpers.  This class performs the edit bookmark logic for both playback and the device panel bookmark viewer.
    /// </summary>
    public class EditBookmarkHelperBase : IDisposable
    {
        #region Fields/Properties

        /// <summary>
        /// Shared by every instance and read by IsWithinLiveThreshold: a position no more than 15
        /// seconds older than the current UTC time counts as live.
        /// </summary>
        static protected TimeSpan _LIVE_THRESHOLD = new TimeSpan(0, 0, 15);

        /// <summary>
        /// Bookmark manager
        /// </summary>
        protected readonly IBookmarkManager _bookmarkManager;

        /// <summary>
        /// The view model in charge of the edit controls
        /// </summary>
        protected readonly IEditBookmarkView _viewModel;

        private readonly IModalDialogService _modalDialogService;
        /// <summary>
        /// Shows the audio lock failure dialog, whose answer decides whether later saves skip the
        /// audio lock.
        /// </summary>
        private readonly ICustomUiComponent _customUiComponent;

        #region Commands

        /// <summary>
        /// Each command is created once in the constructor and kept here so this class can raise
        /// CanExecuteChanged when permissions or the edited bookmark's state change.
        /// </summary>
        private readonly IAsyncCommand<ContextMenu> _showAddBookmarkPopupCommand;
        private readonly IAsyncCommand _deleteBookmarkCommand;
        private readonly RelayCommand _cancelBookmarkCommand;
        private readonly IAsyncCommand _loadThumbnailCommand;
        /// <summary>
        /// Protected so subclasses can also refresh the save command's availability.
        /// </summary>
        protected readonly IAsyncCommand _saveBookmarkCommand;

        /// <summary>
        /// Bookmark to watch for HasErrors
        /// </summary>
        protected BookmarkModel _watchedEditBookmark;

        #endregion Commands

        #endregion Fields/Properties

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bookmarkManager">Bookmark manager</param>
        /// <param name="editBookmarkViewModel">View model managing the edit bookmark fields UI display</param>
        public EditBookmarkHelperBase(IBookmarkManager bookmarkManager, IEditBookmarkView editBookmarkViewModel, IModalDialogService modalDialogService, ICustomUiComponent customUiComponent)
        {
            _bookmarkManager = bookmarkManager;
            _viewModel = editBookmarkViewModel;
            _modalDialogService = modalDialogService;
            _customUiComponent = customUiComponent;
            _showAddBookmarkPopupCommand = new AsyncDelegateCommand<ContextMenu>(ExecuteShowAddBookmarkPopupCommand, CanExecuteShowAddBookmarkPopupCommand);
            _saveBookmarkCommand = new AsyncDelegateCommand(ExecuteSaveBookmarkCommand, CanExecuteSaveBookmarkCommand);
            _deleteBookmarkCommand = new AsyncDelegateCommand(ExecuteDeleteBookmarkCommand, CanExecuteDeleteBookmarkCommand);
            _cancelBookmarkCommand = new RelayCommand(ExecuteCancelBookmarkCommand, CanExecuteCancelBookmarkCommand);
            // The thumbnail command has no CanExecute predicate.
            _loadThumbnailCommand = new AsyncDelegateCommand(LoadThumbnailAsync);

            // The view binds to these view model properties, so the view's buttons run this
            // helper's logic.
            _viewModel.ShowAddBookmarkPopupCommand = _showAddBookmarkPopupCommand;
            _viewModel.SaveBookmarkCommand = _saveBookmarkCommand;
            _viewModel.DeleteBookmarkCommand = _deleteBookmarkCommand;
            _viewModel.CancelBookmarkCommand = _cancelBookmarkCommand;
            _viewModel.LoadThumbnailCommand = _loadThumbnailCommand;

            // Only a view model deriving from SeViewModelBase is observed. With any other view
            // model, EditBookmark changes are never seen, _watchedEditBookmark stays null, and the
            // per-bookmark tracking below never starts.
            if (_viewModel is SeViewModelBase seVM)
                seVM.PropertyChanged += ViewModel_PropertyChanged;
        }

        #endregion Constructor

        #region IDisposable

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            // Detaching the handler stops the edited bookmark's event from keeping a reference to
            // this helper.
            if (_watchedEditBookmark != null)
            {
                _watchedEditBookmark.PropertyChanged -= EditBookmark_PropertyChanged;
                _watchedEditBookmark = null;
            }
            // Mirrors the subscription made in the constructor.
            if (_viewModel is SeViewModelBase seVM)
                seVM.PropertyChanged -= ViewModel_PropertyChanged;
        }

        #endregion IDisposable

        #region Commands

        /// <summary>
        /// Returns if this material can execute the Execute method
        /// </summary>
        /// <param name="contextMenu">Menu used to display menu items on top of the add bookmark button</param>
        /// <returns></returns>
        protected virtual bool CanExecuteShowAddBookmarkPopupCommand(ContextMenu contextMenu)
        {
            // Reads the add permission cached on the view model. SetHasBookmarkPermissionsAsync
            // refreshes that value and raises CanExecuteChanged when it changes.
            return _viewModel.HasAddBookmarkPermission;
        }

        /// <summary>
        /// Handles the add bookmark insert command
        /// 
        /// Note: This needs to be implemented in the class that inherits this class
        /// </summary>
        /// <param name="contextMenu">Menu used to display menu items on top of the add bookmark button</param>
        protected virtual Task ExecuteShowAddBookmarkPopupCommand(ContextMenu contextMenu)
        {
            // The base class shows nothing; a derived helper supplies the popup behaviour.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Determines if save bookmark command can execute
        /// </summary>
        /// <returns>True if it can execute, otherwise false.</returns>
        protected virtual bool CanExecuteSaveBookmarkCommand()
        {
            // A missing view model or bookmark reaches CanSaveBookmarkHelper as null, which
            // returns false.
            return CanSaveBookmarkHelper(_viewModel, _viewModel?.EditBookmark);
        }

        /// <summary>
        /// Re-entry guard: a second save started while the first is still awaiting returns at once,
        /// without touching the bookmark.
        /// </summary>
        private bool IsSaveInProgress { get; set; }

        /// <summary>
        /// Handles the save bookmark command
        /// </summary>
        protected virtual async Task ExecuteSaveBookmarkCommand()
        {
            if (IsSaveInProgress)
                return;

            try
            {
                // The flag is reset in the finally block, so a save that throws still leaves
                // saving available.
                IsSaveInProgress = true;

                //Get a reference so we are not dealing with _viewModel.EditBookmark
                var bookmark = _viewModel.EditBookmark;

                // The response is set to TransactionInProgress before validation. A validation
                // failure resets it to None, so the HasErrors handler's clearing rule (None or
                // Success) applies again once the user corrects the input.
                bookmark.SerenityResponse = SaveBookmarkResultType.TransactionInProgress;
                // Validate returns ValidationResult.Success, which is a null reference, when the
                // bookmark is valid. Any other result carries the message shown to the user.
                var validationResult = bookmark.Validate();
                if (validationResult != System.ComponentModel.DataAnnotations.ValidationResult.Success)
                {
                    bookmark.SerenityResponse = SaveBookmarkResultType.None;
                    bookmark.EditErrorMessage = validationResult.ErrorMessage;
                    return;
                }

                // A temporary bookmark has not been stored yet and is added. Any other bookmark is
                // sent as an edit.
                if (bookmark.IsTemporary)
                    await SaveNewBookmarkAsync(bookmark);
                else
                    await SaveExistingBookmarkAsync(bookmark);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                IsSaveInProgress = false;
            }
        }

        /// <summary>
        /// Determine if delete bookmark command can execute
        /// </summary>
        /// <returns>True if it can execute, otherwise false.</returns>
        protected virtual bool CanExecuteDeleteBookmarkCommand()
        {
            // With no bookmark being edited there is nothing to delete, so the command is
            // disabled.
            return _viewModel.EditBookmark?.CanDelete ?? false;
        }

        /// <summary>
        /// Handles the delete bookmark command
        /// </summary>
        protected virtual async Task ExecuteDeleteBookmarkCommand()
        {
            // Relies on CanExecuteDeleteBookmarkCommand having confirmed that EditBookmark is not
            // null.
            var bookmark = _viewModel.EditBookmark;
            bookmark.EditErrorMessage = null;
            bookmark.SerenityResponse = SaveBookmarkResultType.TransactionInProgress;

            //Delete bookmark and lock
            if (bookmark.IsTemporary)
            {
                // A temporary bookmark was never sent, so deleting it only discards local state
                // and asks the subclass to drop its placeholders. EditBookmark is cleared first,
                // which unhooks the bookmark through ViewModel_PropertyChanged before IsEditing
                // changes.
                _viewModel.EditBookmark = null;
                bookmark.IsEditing = false;
                bookmark.IsDeleting = false;
                bookmark.IgnoreAudioLock = false;
                RemoveTemporaryBookmarks();
                return;
            }
            // Associated non-video locks are removed first. If that fails, the bookmark is kept,
            // so its locks are not left without a bookmark.
            if (!await _bookmarkManager.DeleteAssociatedNonVideoLocksAsync(bookmark))
            {
                bookmark.SerenityResponse = SaveBookmarkResultType.LockDeleteFailed;
                bookmark.EditErrorMessage = PhoenixStrings.BookmarkDeleteLockAudioFailed;
                return;    //Don't delete if we couldn't delete the associated audio lock
            }

            // On success the flags are reset and EditBookmark is cleared, which ends the edit. On
            // failure the bookmark stays in edit with a message, so the user can retry.
            if (await _bookmarkManager.DeleteBookmarkAsync(bookmark))
            {
                bookmark.IsEditing = false;
                bookmark.IsDeleting = false;
                bookmark.IgnoreAudioLock = false;
                bookmark.SerenityResponse = SaveBookmarkResultType.Success;
                _viewModel.EditBookmark = null;
            }
            else
            {
                bookmark.SerenityResponse = SaveBookmarkResultType.UnknownFailure;
                bookmark.EditErrorMessage = PhoenixStrings.BookmarkDeleteFailedMessage;
                Log.Warn("Failed to delete bookmark.");
            }
        }

        /// <summary>
        /// Determines if the cancel bookmark command can execute
        /// </summary>
        /// <returns>True if it can execute, otherwise false.</returns>
        protected virtual bool CanExecuteCancelBookmarkCommand()
        {
            // Cancel is only available while a bookmark is being edited.
            return _viewModel.EditBookmark != null;
        }

        /// <summary>
        /// Handles the cancel bookmark command
        /// </summary>
        protected virtual void ExecuteCancelBookmarkCommand()
        {
            // Also runs from EditBookmark_PropertyChanged when the watched bookmark reports
            // IsEditing becoming false.
            var bookmark = _viewModel.EditBookmark;
            Log.Debug(bookmark?.DisplayName ?? "");
            bookmark.IsEditing = false;
            bookmark.IsDeleting = false;
            bookmark.IgnoreAudioLock = false;
            bookmark.SerenityResponse = SaveBookmarkResultType.None;
            bookmark.EditErrorMessage = null;
            // Temporary bookmarks are simply discarded. Existing ones get their name, description
            // and lock restored from the SerBookmark values.
            if (bookmark.IsTemporary)
            {
                RemoveTemporaryBookmarks();
            }
            else
            {
                bookmark.Name = bookmark.SerBookmark.Name;
                bookmark.Description = bookmark.SerBookmark.Description;
                // The lock is replaced by a new BookmarkLockModel built at the bookmark's time
                // from SerBookmark.Lock, rather than being modified in place.
                bookmark.Lock = new BookmarkLockModel(bookmark.Time, bookmark.SerBookmark.Lock);
            }
            // Clearing EditBookmark ends the session. With an SeViewModelBase view model this also
            // unhooks the bookmark.
            _viewModel.EditBookmark = null;
        }

        #region Helper Methods

        /// <summary>
        /// Steps run in this order: the audio lock, which is mandatory unless the user chose to
        /// ignore it; then the metadata lock, which is best effort; then the bookmark itself. If
        /// that last add fails, the audio lock added earlier is rolled back.
        /// </summary>
        private async Task SaveNewBookmarkAsync(BookmarkModel bookmark)
        {
            //If the new bookmark has associated audio, we need to lock it first, and fail if we don't succeed.
            if (bookmark.HasAudio && bookmark.IsLocked && !bookmark.IgnoreAudioLock)
            {
                try
                {
                    //Create a lock
                    var audioLock = bookmark.NewAudioLock();
                    // The add result is stored on the lock model itself, and the failure branch
                    // below reads it from there.
                    audioLock.SerenityResponse = await _bookmarkManager.SendAddBookmarkRequest(audioLock);
                    if (audioLock.SerenityResponse == SaveBookmarkResultType.Success)
                    {
                        bookmark.AudioBookmark = audioLock;
                    }
                    else
                    {
                        Log.Debug($"Failed to lock associated audio: {audioLock.SerenityResponse}");
                        // A true answer lets this save continue without the audio lock. The flag
                        // stays on the bookmark, so later attempts skip the lock step through the
                        // guard above.
                        bookmark.IgnoreAudioLock = _customUiComponent.ShowAudioLockFailureDialog(_viewModel, audioLock.SerenityResponse);
                        if (!bookmark.IgnoreAudioLock)
                        {
                            // Maps the lock failure to a message. The not-processable case uses an
                            // audio-specific string that differs from the one used for the
                            // bookmark below.
                            if (audioLock.SerenityResponse == SaveBookmarkResultType.OperationNotSupported)
                                bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockNotSupported;
                            else if (audioLock.SerenityResponse == SaveBookmarkResultType.RequestNotProcessable)
                                bookmark.EditErrorMessage = PhoenixStrings.BookmarkAudioLockNotProcessable;
                            else
                                bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockAudioFailed;

                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception while locking the audio ends the save with the generic audio
                    // lock message and shows no dialog.
                    Log.DebugException(ex);
                    bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockAudioFailed;
                    return;
                }
            }

            //If the new bookmark has associated metadata, we need to lock it first, and fail if we don't succeed.
            if (bookmark.HasMetadata && bookmark.IsLocked)
            {
                // Metadata locking never stops the save: a failure or exception is only logged,
                // and MetadataBookmark stays unset.
                try
                {
                    //Create a lock
                    var metadataLock = bookmark.NewMetadataLock();
                    metadataLock.SerenityResponse = await _bookmarkManager.SendAddBookmarkRequest(metadataLock);
                    if (metadataLock.SerenityResponse == SaveBookmarkResultType.Success)
                    {
                        bookmark.MetadataBookmark = metadataLock;
                    }
                    else
                    {
                        Log.Debug($"Failed to lock associated metadata: {metadataLock.SerenityResponse}");
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }

            // The bookmark itself is added only after the lock steps above have passed.
            bookmark.SerenityResponse = await _bookmarkManager.SendAddBookmarkRequest(bookmark);
            if (bookmark.SerenityResponse == SaveBookmarkResultType.Success)
            {
                bookmark.EditErrorMessage = null;
                bookmark.IgnoreAudioLock = false;
                // EditBookmark is cleared before IsEditing becomes false, so the bookmark is no
                // longer watched when that change happens.
                _viewModel.EditBookmark = null;
                bookmark.IsEditing = false;
                // Sends a DialogEnterMessage with false through the MvvmLight default messenger to
                // any registered recipients.
                Messenger.Default.Send(new DialogEnterMessage(false));

                // After a successful add, the subclass removes its temporary placeholders.
                RemoveTemporaryBookmarks();
            }
            else
            {
                Log.Warn($"Failed to save bookmark: {bookmark.SerenityResponse}");
                // Maps the failed response to a message; any unlisted response falls through to
                // the generic save failure text.
                switch (bookmark.SerenityResponse)
                {
                    case SaveBookmarkResultType.OperationNotSupported:
                        bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockNotSupported;
                        break;
                    case SaveBookmarkResultType.RequestNotProcessable:
                        bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockNotProcessable;
                        break;
                    case SaveBookmarkResultType.IncompleteMediaClipResults:
                        bookmark.EditErrorMessage = PhoenixStrings.BookmarkSaveFailedNoClips;
                        break;
                    case SaveBookmarkResultType.PermissionDenied:
                        bookmark.EditErrorMessage = string.Format(PhoenixStrings.BookmarkSaveFailedNoPermission, _bookmarkManager.UserName);
                        break;
                    default:
                        bookmark.EditErrorMessage = PhoenixStrings.BookmarkSaveFailedMessage;
                        break;
                }

                //If we had an issue after locking the audio, delete it
                if (bookmark.AudioBookmark != null)
                {
                    // The audio lock added earlier is deleted so it does not remain without its
                    // bookmark. If that delete fails, the reference is kept and a warning is
                    // logged.
                    bool result = await _bookmarkManager.DeleteBookmarkAsync(bookmark.AudioBookmark);
                    if (result)
                        bookmark.AudioBookmark = null;
                    else
                        Log.Warn("Failed to delete locked audio bookmark.");
                }
            }
        }

        /// <summary>
        /// An unlocked bookmark first has its associated non-video locks removed. A locked one has
        /// its audio lock updated or created. The metadata lock is then handled on a best-effort
        /// basis, and finally the edit is sent.
        /// </summary>
        private async Task SaveExistingBookmarkAsync(BookmarkModel bookmark)
        {
            //If the edited bookmark is not locked, ensure any associated audio locks are removed.
            if (!bookmark.IsLocked)
            {
                if (!await _bookmarkManager.DeleteAssociatedNonVideoLocksAsync(bookmark))
                {
                    // The edit stops here so that the server is not left holding locks for a
                    // bookmark that is no longer locked.
                    bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockAudioFailed;
                    return;    //Don't edit if we couldn't delete the associated audio lock
                }
            }
            else
            {
                //Save audio lock if we have one
                var success = await SaveAudioLockForBookmarkAsync(bookmark);
                // Any failed audio lock stops this attempt, even when the user chose to ignore it.
                // In that case IgnoreAudioLock is now true, so the next save skips the audio step.
                if (!success)
                {
                    return;
                }
            }

            //Save metadata lock if we have one
            await SaveMetadataLockForBookmarkAsync(bookmark);

            // EditBookmarkAsync's result is kept on the bookmark, where the HasErrors handler
            // reads it when deciding whether to clear the message.
            bookmark.SerenityResponse = await _bookmarkManager.EditBookmarkAsync(bookmark);
            switch (bookmark.SerenityResponse)
            {
                // Clearing EditBookmark before resetting IsEditing means the change happens after
                // the bookmark is no longer watched.
                case SaveBookmarkResultType.Success:
                    _viewModel.EditBookmark = null;
                    bookmark.EditErrorMessage = null;
                    bookmark.IgnoreAudioLock = false;
                    bookmark.IsEditing = false;
                    break;
                case SaveBookmarkResultType.OperationNotSupported:
                    bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockNotSupported;
                    break;
                // Unlike the new-bookmark path, there is no RequestNotProcessable case here, so
                // that response gets the generic message.
                case SaveBookmarkResultType.IncompleteMediaClipResults:
                    bookmark.EditErrorMessage = PhoenixStrings.BookmarkSaveFailedNoClips;
                    break;
                case SaveBookmarkResultType.PermissionDenied:
                    bookmark.EditErrorMessage = string.Format(PhoenixStrings.BookmarkSaveFailedNoPermission, _bookmarkManager.UserName);
                    break;
                default:
                    bookmark.EditErrorMessage = PhoenixStrings.BookmarkSaveFailedMessage;
                    Log.Warn("Failed to save bookmark.");
                    break;
            }
        }

        /// <summary>
        /// Returns true when there is nothing to do. Example: HasAudio true, Lock dirty, IsLocked
        /// true and IgnoreAudioLock false goes on to lock; if any one of these differs, the method
        /// returns true at once.
        /// </summary>
        private async Task<bool> SaveAudioLockForBookmarkAsync(BookmarkModel bookmark)
        {
            if (!bookmark.HasAudio || bookmark.Lock == null || !bookmark.Lock.IsDirty || bookmark.IgnoreAudioLock || !bookmark.IsLocked)
            {
                return true;
            }

            // True when an audio bookmark existed before this call.
            bool wasAudioLocked = bookmark.AudioBookmark != null;
            bool success;
            try
            {
                // An existing audio lock has its time range set to the bookmark's lock range, is
                // marked locked and is sent as an edit. Otherwise a new lock is created and added.
                var audioLock = bookmark.AudioBookmark;
                if (audioLock != null)
                {
                    //Edit the bookmark lock times
                    audioLock.Lock.TimeRange = bookmark.Lock.TimeRange;
                    audioLock.Lock.IsLocked = true;
                    audioLock.SerenityResponse = await _bookmarkManager.EditBookmarkAsync(audioLock);
                    success = audioLock.SerenityResponse == SaveBookmarkResultType.Success;
                }
                else
                {
                    //Create a lock
                    audioLock = bookmark.NewAudioLock();
                    // The new lock is attached before the request, so its response is still
                    // readable in the failure branch below, which detaches it again.
                    bookmark.AudioBookmark = audioLock;
                    audioLock.SerenityResponse = await _bookmarkManager.SendAddBookmarkRequest(audioLock);
                    success = audioLock.SerenityResponse == SaveBookmarkResultType.Success;
                    if (!success)
                        Log.Debug($"Failed to lock associated audio: {audioLock.SerenityResponse}");
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                success = false;
            }

            //If we fail to lock the associated audio, allow the user to cancel the operation
            if (!success)
            {
                // Falls back to UnknownFailure when no audio bookmark is attached, for example
                // when an exception was thrown before NewAudioLock assigned one.
                var seriResponse = bookmark.AudioBookmark?.SerenityResponse ?? SaveBookmarkResultType.UnknownFailure;
                // Only a lock created during this call is dropped. A pre-existing audio bookmark
                // stays attached, with the time range already changed on it locally.
                if (!wasAudioLocked)
                {
                    bookmark.AudioBookmark = null;
                }

                // A true answer sets IgnoreAudioLock, so the guard at the top returns true on the
                // next save.
                bookmark.IgnoreAudioLock = _customUiComponent.ShowAudioLockFailureDialog(_viewModel, seriResponse);
                if (!bookmark.IgnoreAudioLock)
                {
                    if (seriResponse == SaveBookmarkResultType.OperationNotSupported)
                        bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockNotSupported;
                    else if (seriResponse == SaveBookmarkResultType.RequestNotProcessable)
                        bookmark.EditErrorMessage = PhoenixStrings.BookmarkAudioLockNotProcessable;
                    else
                        bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockAudioFailed;

                    return success;
                }

                // Even when the user chooses to ignore, this attempt still reports failure with
                // the generic audio lock message.
                bookmark.EditErrorMessage = PhoenixStrings.BookmarkLockAudioFailed;

            }
            return success;
        }

        /// <summary>
        /// Same update-or-create logic as the audio lock, but there is no dialog and no ignore
        /// flag. A lock created here is detached again if it fails.
        /// </summary>
        private async Task<bool> SaveMetadataLockForBookmarkAsync(BookmarkModel bookmark)
        {
            if (!bookmark.HasMetadata || bookmark.Lock == null || !bookmark.Lock.IsDirty || !bookmark.IsLocked)
            {
                return true;
            }

            // Records whether a metadata bookmark already existed, so that only one created by
            // this call is removed on failure.
            bool wasMetadataLocked = bookmark.MetadataBookmark != null;

            bool success;
            try
            {
                var metadataLock = bookmark.MetadataBookmark;
                if (metadataLock != null)
                {
                    //Edit the metadata bookmark lock times
                    metadataLock.Lock.TimeRange = bookmark.Lock.TimeRange;
                    metadataLock.Lock.IsLocked = true;
                    metadataLock.SerenityResponse = await _bookmarkManager.EditBookmarkAsync(metadataLock);
                    success = metadataLock.SerenityResponse == SaveBookmarkResultType.Success;
                }
                else
                {
                    //Create a lock
                    metadataLock = bookmark.NewMetadataLock();
                    bookmark.MetadataBookmark = metadataLock;
                    metadataLock.SerenityResponse = await _bookmarkManager.SendAddBookmarkRequest(metadataLock);
                    success = metadataLock.SerenityResponse == SaveBookmarkResultType.Success;
                    if (!success)
                        Log.Debug($"Failed to lock associated Metadata: {metadataLock.SerenityResponse}");
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                success = false;
            }

            //If we fail to lock the associated metadata, reset the metadata bookmark
            if (!success)
            {
                if (!wasMetadataLocked)
                {
                    bookmark.MetadataBookmark = null;
                }
            }

            return success;
        }

        /// <summary>
        /// Refreshes the add and lock permissions for the given system, or for a null system id by
        /// default, and writes only the values that changed onto the view model. Exceptions are
        /// logged and swallowed. Values already written are kept, and the commands are still
        /// refreshed if anything changed before the failure.
        /// </summary>
        protected async Task SetHasBookmarkPermissionsAsync(string systemId = null)
        {
            bool anyChanged = false;
            try
            {
                var newValue = await _bookmarkManager.GetHasAddBookmarkPermissionAsync(true, systemId);
                if (newValue != _viewModel.HasAddBookmarkPermission)
                {
                    _viewModel.HasAddBookmarkPermission = newValue;

                    // The private-add permission is fetched only when the add permission itself
                    // changed, so a change to it alone is not picked up.
                    _viewModel.HasAddPrivateBookmarkPermission = await _bookmarkManager.GetHasAddPrivateBookmarkPermissionAsync(true, systemId);
                    anyChanged = true;
                }

                newValue = await _bookmarkManager.GetHasLockBookmarkPermissionAsync(true, systemId);
                if (newValue != _viewModel.HasLockBookmarkPermission)
                {
                    // The watched bookmark also receives the new lock permission, so its
                    // validation reflects the change.
                    _viewModel.HasLockBookmarkPermission = newValue;

                    //Initialize the bookmark on the way in, so the validators that watch for the permission and edit those days can be set
                    if (_watchedEditBookmark != null)
                        _watchedEditBookmark.HasLockPermission = _viewModel.HasLockBookmarkPermission;

                    anyChanged = true;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            // Only the popup and save commands depend on these permissions, so only they are
            // refreshed.
            if (anyChanged)
            {
                _showAddBookmarkPopupCommand.RaiseCanExecuteChanged();
                _saveBookmarkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Create a new bookmark
        /// </summary>
        /// <param name="dataSource">The camera to be associated with the bookmark. This can be null.</param>
        /// <param name="time">The UTC time of the bookmark</param>
        protected virtual async Task<BookmarkModel> CreateNewBookmarkAsync(ISerDataSource dataSource, DateTime time)
        {
            // ToUniversalTime leaves a Utc value unchanged and treats an Unspecified value as
            // local. The bookmark takes its lock permission from the view model at creation and
            // starts in edit mode with no error.
            var bookmark = new BookmarkModel(dataSource, time.ToUniversalTime(), _viewModel.HasLockBookmarkPermission)
            {
                IsDeleting = false,
                IsEditing = true,
                EditErrorMessage = null
            };

            // Permissions are refreshed after the lazy properties load, using the bookmark's
            // SystemId.
            await _bookmarkManager.LoadLazyPropertiesAsync(bookmark);
            await SetHasBookmarkPermissionsAsync(bookmark.SystemId);

            return bookmark;
        }

        /// <summary>
        /// Event handler for when the view model's properties change
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the edited bookmark affects which bookmark is watched.
            if (string.Equals(e.PropertyName, nameof(IEditBookmarkView.EditBookmark)))
            {
                //Stop watching the old bookmark
                if (_watchedEditBookmark != null)
                {
                    // The old bookmark is unhooked before the new one is hooked, so at most one
                    // bookmark is watched at a time.
                    _watchedEditBookmark.PropertyChanged -= EditBookmark_PropertyChanged;
                    _watchedEditBookmark = null;
                }

                if (sender is IEditBookmarkView model && model.EditBookmark != null)
                {
                    //Keep track of the new bookmark
                    _watchedEditBookmark = model.EditBookmark;

                    //Initialize the bookmark on the way in, so the validators that watch for the permission and edit those days can be set
                    _watchedEditBookmark.HasLockPermission = model.HasLockBookmarkPermission;

                    //Setup a listener for changes to HasErrors on the current bookmark
                    _watchedEditBookmark.PropertyChanged += EditBookmark_PropertyChanged;

                    // Started without being awaited, so the handler returns before the permissions
                    // for this bookmark's system have been refreshed.
                    SetHasBookmarkPermissionsAsync(model.EditBookmark.SystemId).RunAsync();
                }
            }
        }

        /// <summary>
        /// Event handler for when the currently edited bookmark's properties change
        /// </summary>
        protected void EditBookmark_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // When the watched bookmark reports IsEditing becoming false, the cancel path runs.
            // That reverts unsaved edits and clears EditBookmark.
            if (e.PropertyName == nameof(BookmarkModel.IsEditing))
            {
                // The cast assumes every sender is a BookmarkModel, which holds for the handlers
                // attached in this class.
                if (!((BookmarkModel)sender).IsEditing)
                {
                    ExecuteCancelBookmarkCommand();
                }
            }
            else if (e.PropertyName == nameof(BookmarkModel.HasErrors))
            {
                var editBookmark = (BookmarkModel)sender;
                _saveBookmarkCommand.RaiseCanExecuteChanged();

                // The message is cleared only when errors are gone, the bookmark is not being
                // deleted, and the response is Success or None. A message from a failed save stays
                // while the response holds a failure code.
                if (!editBookmark.HasErrors && !editBookmark.IsDeleting && (editBookmark.SerenityResponse == SaveBookmarkResultType.Success || editBookmark.SerenityResponse == SaveBookmarkResultType.None))
                {
                    editBookmark.EditErrorMessage = null;
                }
            }
            else if (e.PropertyName == nameof(BookmarkModel.IsDirty))
            {
                // CanSaveBookmarkHelper requires IsDirty, so each dirty change re-evaluates the
                // save command.
                _saveBookmarkCommand.RaiseCanExecuteChanged();
            }
            else if (e.PropertyName == nameof(BookmarkModel.Time))
            {
                var bookmark = ((BookmarkModel)sender);
                Log.Debug($"Time = {bookmark.Time}");

                // A time change reloads the thumbnail without awaiting it; the returned image is
                // not used here.
                LoadThumbnailAsync().RunAsync();
            }
        }

        /// <summary>
        /// Check if the specified position timestamp is considered to be live
        /// </summary>
        /// <param name="positionUtc">Timestamp to check</param>
        /// <returns>True if timestamp is considered live, false otherwise</returns>
        protected bool IsWithinLiveThreshold(DateTime positionUtc)
        {
            // Example: now 12:00:20 and a position of 12:00:05 gives 15 seconds, which counts as
            // live; 12:00:04 gives 16 seconds, which does not. A future position gives a negative
            // span and also counts as live.
            return DateTime.UtcNow - positionUtc <= _LIVE_THRESHOLD;
        }

        protected virtual void AddTemporaryBookmark(BookmarkModel bookmark)
        {
            // Subclasses that create temporary bookmarks must override this; the base class always
            // throws.
            throw new NotSupportedException();
        }

        protected virtual void RemoveTemporaryBookmarks()
        {
            // Called by the delete, cancel and save paths for temporary bookmarks, so those paths
            // throw unless a subclass overrides this.
            throw new NotSupportedException();
        }

        protected virtual Task<BitmapSource> LoadThumbnailAsync()
        {
            // Fetches the thumbnail for whatever bookmark is being edited at call time; that
            // bookmark may be null.
            return _bookmarkManager.GetBookmarkThumbnailAsync(_viewModel.EditBookmark);
        }

        /// <summary>
        /// Public and static so other code can apply the same save rules. A bookmark with unsaved
        /// changes can be saved only with add permission. Without lock permission, a bookmark that
        /// is locked or was locked cannot be saved. Any validation error also blocks the save.
        /// </summary>
        public static bool CanSaveBookmarkHelper(IEditBookmarkView viewModel, BookmarkModel bookmark)
        {
            if (viewModel == null || !viewModel.HasAddBookmarkPermission || bookmark == null || !bookmark.IsDirty)
            {
                return false;
            }

            if (!viewModel.HasLockBookmarkPermission)
            {
                // Example: without lock permission, IsLocked false but Lock.WasLocked true still
                // returns false. This check dereferences Lock, so Lock must be non-null whenever
                // the lock permission is missing.
                if (bookmark.IsLocked || bookmark.Lock.WasLocked)
                {
                    Log.Debug($"HasLockBookmarkPermission={viewModel.HasLockBookmarkPermission}, IsLocked={bookmark.IsLocked}, WasLocked={bookmark.Lock.WasLocked}");
                    return false;
                }
            }

            // Validation errors are checked last, after the permission rules.
            if (bookmark.HasErrors)
            {
                Log.Debug($"HasErrors={bookmark.HasErrors}");
                return false;
            }

            return true;
        }

        #endregion Helpers
        #endregion Commands
    }
}
