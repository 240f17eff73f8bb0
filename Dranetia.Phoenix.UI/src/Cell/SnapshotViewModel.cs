/*
 * Takes a still image of a video cell and writes it to disk as PNG or JPEG. Initialize must run
 * before any save. Until it runs, the command stays disabled because the cell view model is unset.
 * SaveSnapShotCommand chooses between a save-file dialog and automatic saving into the preferred
 * folder. Both paths name the file from the camera name and local time at the current position,
 * capture the frame under a three-second limit and pass it to SaveSnapshot. When an automatic save
 * has no frame or no folder, a dialog offers Browse, user preferences or Cancel, and a logoff
 * closes that dialog.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Interfaces.Overlays;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using Dranetia.Phoenix.UI.Tucson.Extensions;
using Dranetia.Phoenix.Common.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell
{
    public class SnapshotViewModel : SeViewModelBase
    {
        private const string SNAPSHOT_PNG_EXTENSION = ".png";
        /// <summary>
        /// SaveSnapshot compares extensions against this constant ignoring case, so only .jpg in
        /// any case gives JPEG, and every other extension, .jpeg included, gives PNG.
        /// </summary>
        private const string SNAPSHOT_JPG_EXTENSION = ".jpg";
		/// <summary>
		/// Limit passed to TimeoutAfter in TakeSnapshot. Both save paths treat a capture still
		/// running after three seconds as a failed capture.
		/// </summary>
		private static readonly TimeSpan MAX_SNAPSHOT_WAIT = TimeSpan.FromSeconds(3);

        private readonly IGlobalWindowManager _globalWindowManager;
        private Snapshotter _snapshotter;
        private IWorkspaceManager _workspaceManager;
        protected IPlaybackManager _playbackManager;
        protected ISerDataSource _dataSource;
        /// <summary>
        /// Null until Initialize. CanExecuteSnapshotCommand returns false while it is null, which
        /// keeps SaveSnapShotCommand away from the other unset fields.
        /// </summary>
        private VideoCellViewModelBase _videoCellViewModelBase;
        /// <summary>
        /// Holds only the most recent failure dialog so a logoff can close it. A second failure
        /// replaces the reference, and the earlier dialog is no longer tracked.
        /// </summary>
        ConfirmationDialogViewModel _configDialogViewModel;

        /// <summary>
        /// Taken from the cell view model in Initialize. Both save paths and the modal file dialog
        /// run through it.
        /// </summary>
        private Dranetia.Phoenix.Common.Threading.IDispatcher _dispatcher;
		private IModalDialogService _modalDialogService;

		public SnapshotViewModel(IGlobalWindowManager globalWindowManager)
        {
            // The command's CanExecute is the same check that SaveSnapShotCommand repeats, because
            // that public method can be called without going through the command.
            SnapshotCommand = new RelayCommand(ExecuteSnapshotCommand, CanExecuteSnapshotCommand); 
            _globalWindowManager = globalWindowManager;
            // This registration lets a logoff close an open failure dialog through
            // OnUserLoggedOff.
            Messenger.Default.Register<UserLogoffMessage>(this, OnUserLoggedOff);
        }

        public RelayCommand SnapshotCommand { get; private set; }

        /// <summary>
        /// Must be called before any save. videoCellViewModelBase must not be null, because its
        /// Dispatcher is read here.
        /// </summary>
        public void Initialize(IPlaybackManager playbackManager, ISerDataSource dataSource, Snapshotter snapshotter, IWorkspaceManager workspaceManager, VideoCellViewModelBase videoCellViewModelBase, IModalDialogService modalDialogService)
        {
            _playbackManager = playbackManager;
            _dataSource = dataSource;
            _snapshotter = snapshotter;
            _workspaceManager = workspaceManager;
            _videoCellViewModelBase = videoCellViewModelBase;
            _dispatcher = _videoCellViewModelBase.Dispatcher;
            _modalDialogService = modalDialogService;
        }

        /// <summary>
        /// Clears IsSnapshotSaved, then queues the chosen save path on the dispatcher. The catch
        /// reports only errors raised while choosing and queueing. Both async save methods wrap
        /// their whole bodies in try and log their own exceptions.
        /// </summary>
        public void SaveSnapShotCommand()
        {
            try
            {
                if (!CanExecuteSnapshotCommand())
                {
                    return;
                }

                _videoCellViewModelBase.IsSnapshotSaved = false;

                // Comparing with false picks the file dialog when automatic saving is off.
                // Otherwise the file goes straight into the preferred folder.
                if (_workspaceManager.UserPreferences.AutoSaveSnapshots == false)                   
                {
                    _dispatcher.Dispatch(() => SaveSnapshotWithFileDlg());
                }             
                else
                {
                    _dispatcher.Dispatch(() => AutoSaveSnapshot());
                }                
            }
            catch (Exception ex)
            {
                var errorDialog = new Common.Dialogs.ErrorDialogViewModel(PhoenixStrings.ErrorLabel, null, PhoenixStrings.SaveSnapshotFailedErrorMsg);
                _globalWindowManager.ShowErrorDialog(errorDialog);
                Log.DebugException("Failed to save snapshot.", ex);
            }
        }

        /// <summary>
        /// Offers three ways out of a failed automatic save. Browse runs SaveSnapshotWithFileDlg,
        /// which takes a fresh snapshot at the current position. OK opens the user preferences
        /// window for the current user. Cancel closes the dialog.
        /// </summary>
        public void SaveSnapshotFailedDlg()
        {
            _configDialogViewModel = new ConfirmationDialogViewModel(PhoenixStrings.SaveSnapshotFailedTitle
                , PhoenixStrings.InvalidSnapshotPathText
                , new DialogButtonModel(PhoenixStrings.BrowseButton, new AsyncDelegateCommand(() => SaveSnapshotWithFileDlg()), null, false, false)
                , new DialogButtonModel(PhoenixStrings.OkButton, new RelayCommand(() =>
                    {
                        // The preferences view model is fetched from the locator on each OK click
                        // and given the current user before the window opens.
                        UserPreferencesWindowViewModel viewModel = ViewModelLocator.LocateViewModel<UserPreferencesWindowViewModel>();
                        viewModel.User = _workspaceManager.CurrentUser;                       
                        _globalWindowManager.ShowUserPreferencesWindow(viewModel);
                    }
                    ), null, false, false)
                , new DialogButtonCancel(PhoenixStrings.CancelButton));

            _globalWindowManager.ShowConfirmationDialog(_configDialogViewModel);
        }

        /// <summary>
        /// Closes only the last dialog built by SaveSnapshotFailedDlg. Nothing happens when no
        /// failure dialog has been shown.
        /// </summary>
        private void OnUserLoggedOff(UserLogoffMessage msg)
        {
            if(_configDialogViewModel != null)
            {
                _configDialogViewModel.CloseDialog();
            }
        }

        /// <summary>
        /// Captures the frame before the dialog opens, so the image shows the position at the time
        /// of the call, not where playback is after the user finishes browsing. A timeout or
        /// cancellation during capture ends the method with no dialog. Any other failure, including
        /// one from SaveSnapshot, is only logged.
        /// </summary>
        public async Task SaveSnapshotWithFileDlg()
        {
            System.Windows.Forms.SaveFileDialog dialog;

            try
            {
                var target = string.Empty;
                dialog = new System.Windows.Forms.SaveFileDialog();
                // A cell in a sync group reads its position from the group's playback manager
                // instead of its own. AutoSaveSnapshot and TakeSnapshot make the same choice.
                var currentPosition = _videoCellViewModelBase.IsInSyncGroup ? _videoCellViewModelBase.SyncPlaybackManager.Position : _playbackManager.Position;
                var cameraName = _dataSource.GetNameAtDate(currentPosition); 
                // ToString follows the current culture, so the time string may contain '/' and
                // ':'. The next step replaces those.
                var timeString = currentPosition.ToLocalTime().ToString();
                var fileName = $"{cameraName}_{timeString}";
                // Replaces each of backslash, slash, colon, asterisk, question mark, double quote,
                // angle brackets and pipe with a dot. For example, camera Gate:2 becomes Gate.2.
                // No extension is added here; the dialog supplies one from the selected filter.
                dialog.FileName = Regex.Replace(fileName, @"[\\\/:\*\?""<>|]", ".");
                var cancelTokSrc = new System.Threading.CancellationTokenSource();
                BitmapSource snapshot = null;
                try
                {
                    snapshot = await TakeSnapshot(cancelTokSrc);
                }
                catch (Exception e)
                {
                    // Both exception types mean the capture did not finish in time. The token
                    // given to the snapshotter is cancelled and nothing is saved. Other exceptions
                    // go to the outer catch and are logged.
                    if (e is TaskCanceledException || e is TimeoutException)
                    {
                        Log.Info("Timeout fetching snapshot");
                        cancelTokSrc.Cancel();
                        return;
                    }
                    throw;
                }

                dialog.Filter = "png files (*.png)|*.png|jpeg files (*.jpg)|*.jpg|All files (*.*)|*.*";
                // FilterIndex is one-based. 2 preselects the jpeg entry of the filter above and 1
                // the png entry, following the preferred format.
                dialog.FilterIndex = _workspaceManager.UserPreferences.SnapshotFileFormat == SnapshotFileFormat.Jpg ? 2 : 1;
                dialog.RestoreDirectory = true;

				// DialogEnterMessage(true) and (false) bracket the modal dialog, the same pair the
				// bookmark popup sends.
				Messenger.Default.Send(new DialogEnterMessage(true));

				// The dialog runs through the dispatcher. Any result other than OK leaves the
				// target empty, and the method returns without saving.
				var result = _dispatcher.Dispatch(() => {
					return _modalDialogService.ShowModalDialog(dialog);
				});

				if (result == System.Windows.Forms.DialogResult.OK)
				{
					target = dialog.FileName;
				}
				Messenger.Default.Send(new DialogEnterMessage(false));

				if (string.IsNullOrEmpty(target))
                {
                    return;
                }

                // SaveSnapshot picks the encoder from the extension the user finally chose. A name
                // typed with another extension under All files is written as PNG data.
                SaveSnapshot(snapshot, target);                
            }
            catch (Exception ex)
            {
                Log.DebugException("Failed to save snapshot.", ex);
            }            
        }     

        /// <summary>
        /// Saves without asking into UserPreferences.SnapshotFolderPath and adds .jpg or .png by
        /// the preferred format. Around the capture only TaskCanceledException is caught; it leaves
        /// the snapshot null, and the failure dialog follows. Other capture errors reach the outer
        /// catch and are only logged.
        /// </summary>
        public async Task AutoSaveSnapshot()
        {
            try
            {
                var target = string.Empty;
                BitmapSource snapshot = null;
                var currentPosition = _videoCellViewModelBase.IsInSyncGroup ? _videoCellViewModelBase.SyncPlaybackManager.Position : _playbackManager.Position;
                var cameraName = _dataSource.GetNameAtDate(currentPosition); 
                var timeString = currentPosition.ToLocalTime().ToString();

                var fileName = $"{cameraName}_{timeString}";
                // .jpg, .png file extension currently hardcoded
                var extension = _workspaceManager.UserPreferences.SnapshotFileFormat == SnapshotFileFormat.Jpg ? SNAPSHOT_JPG_EXTENSION : SNAPSHOT_PNG_EXTENSION;
                // Example: camera Lobby at time string 3:04:05 PM with PNG preferred gives
                // Lobby_3.04.05 PM.png.
                string snapshotFileName = Regex.Replace(fileName, @"[\\\/:\*\?""<>|]", ".") + extension;
                var cancelTokSrc = new System.Threading.CancellationTokenSource();
                try
                {
                    snapshot = await TakeSnapshot(cancelTokSrc);
                }
                catch (TaskCanceledException)
                {
                    Log.Debug("Timeout fetching snapshot");
                    cancelTokSrc.Cancel();
                }

                // A missing frame or a folder that does not exist leads to SaveSnapshotFailedDlg.
                // The folder is checked at save time, so a folder removed after it was chosen also
                // ends up there.
                if (snapshot != null && Directory.Exists(_workspaceManager.UserPreferences.SnapshotFolderPath))
                {
                    var path = Path.Combine(_workspaceManager.UserPreferences.SnapshotFolderPath, snapshotFileName);
                    target = path;
                }
                else
                {
                    SaveSnapshotFailedDlg();
                }
                
                // The target stays empty exactly when the failure dialog was shown, so the method
                // ends without writing.
                if (string.IsNullOrEmpty(target))
                {
                    return;
                }

                SaveSnapshot(snapshot, target);                
            }
            catch (Exception ex)
            {
                Log.DebugException("Failed to save snapshot.", ex);
            }            
        }

        /// <summary>
        /// Reads the position again and asks the data source for the caption at that position,
        /// shaped by the user's camera-info display option. It passes the caption to the
        /// snapshotter with the caller's token. The caller owns the token source and cancels it on
        /// timeout.
        /// </summary>
        private Task<BitmapSource> TakeSnapshot(System.Threading.CancellationTokenSource cancelTokSrc)
        {
            var currentPosition = _videoCellViewModelBase.IsInSyncGroup ? _videoCellViewModelBase.SyncPlaybackManager.Position : _playbackManager.Position;
            return _snapshotter.TakeSnapshotAsync(cancelTokSrc.Token, _dataSource.GetCaptionText(_workspaceManager.UserPreferences.CameraInfoDisplayOption, false, currentPosition)).TimeoutAfter(MAX_SNAPSHOT_WAIT);
        }

        /// <summary>
        /// Encodes JPEG when the path ends in .jpg and PNG otherwise. File.Create overwrites an
        /// existing file.
        /// </summary>
        public void SaveSnapshot(BitmapSource snapshot, string savePath)
        {
            BitmapEncoder encoder = string.Equals(Path.GetExtension(savePath), SNAPSHOT_JPG_EXTENSION, StringComparison.OrdinalIgnoreCase)
                ? (BitmapEncoder)new JpegBitmapEncoder()
                : new PngBitmapEncoder();

            var frame = BitmapFrame.Create(snapshot);
            encoder.Frames.Add(frame);

            using (var stream = System.IO.File.Create(savePath))
            {
                encoder.Save(stream);
                // After a successful write, the flag goes to true and straight back to false, so
                // it ends false. A write that throws skips both lines and leaves the flag false,
                // as SaveSnapShotCommand set it.
                _videoCellViewModelBase.IsSnapshotSaved = true;
                _videoCellViewModelBase.IsSnapshotSaved = false;
            }
        }                       
          
        private void ExecuteSnapshotCommand()
        {
            SaveSnapShotCommand();
        }

        /// <summary>
        /// False until Initialize supplies the cell view model, and false while that cell's
        /// ShouldDisableBookmarkAndSnapshotOnStreamError is set.
        /// </summary>
        private bool CanExecuteSnapshotCommand()
        {
            var videoCellVm = _videoCellViewModelBase;
            return videoCellVm != null && !videoCellVm.ShouldDisableBookmarkAndSnapshotOnStreamError;
        }
    }
}
