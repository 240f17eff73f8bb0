/*
 * Builds the content of the shared-configuration warning dialog. The three-argument constructor
 * picks one handler from the load result. Each handler fills a MasterListWarningsModel with a
 * label, a message, an optional list of failed files and button bindings. The parameterless
 * constructor fills it for a failed save instead. Messages depend on whether local cache files
 * exist and, for corrupt or missing files, on single- or multi-file mode. The buttons only set the
 * closing window's DialogResult, so the caller acts on the choice.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Resources;
using PhoenixStrings = Dranetia.Phoenix.Common.Resources.PhoenixStrings;

namespace Dranetia.Phoenix.UI.Login
{
    public class SharedConfigurationWarningsViewModel : CommonViewModelBase
    {
        /// <summary>
        /// Joins the main warning and the cached-copy note with a newline, with {0} as the first
        /// line and {1} as the second.
        /// </summary>
        private const string EXTENDED_WARNING_MESSAGE_FORMAT = "{0}\n{1}";

        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Switches the first button between a use-local-file label and a plain OK. It also decides
        /// whether a cached file's creation time is added to the message. The parameterless
        /// constructor leaves it false.
        /// </summary>
        private readonly bool _cacheFilesExist;
        private readonly LoadSharedConfigResult _loadResult;
        /// <summary>
        /// Handlers write this field directly rather than through the property. They run only from
        /// the constructors, so no change notification is raised.
        /// </summary>
        private MasterListWarningsModel _masterListWarningsModel;

        public AsyncDelegateCommand<ICloseable> ConfirmationButtonCommand { get; }
        public AsyncDelegateCommand<ICloseable> DeclinationButtonCommand { get; }

        public MasterListWarningsModel MasterListWarningsModel
        {
            get => _masterListWarningsModel;
            private set => Set(ref _masterListWarningsModel, value);
        }

        /// <summary>
        /// loadResult is dereferenced at once. Depending on the case, the handlers also read
        /// loginManager.ConfigurationModel.
        /// </summary>
        public SharedConfigurationWarningsViewModel(ILoginManager loginManager, LoadSharedConfigResult loadResult, bool cacheFilesExist) 
        {
            _loginManager = loginManager;
            _loadResult = loadResult;
            _cacheFilesExist = cacheFilesExist;

            // Created before the switch because every handler copies it into Button1Action.
            // DeclinationButtonCommand is not created here, since no load-result layout binds it.
            ConfirmationButtonCommand = new AsyncDelegateCommand<ICloseable>(ExecuteConfirmationButtonCommand);

            switch (loadResult.Result)
            {
                case GET_FILES_RESULT.DESERIALIZE_ERROR:
                    HandleCorruptFile();
                    break;
                case GET_FILES_RESULT.FILE_NOT_FOUND:
                    HandleFileNotFound();
                    break;
                case GET_FILES_RESULT.AUTHENTICATION_ERROR:
                    HandleUnauthorized();
                    break;
                // No handler runs on success, so MasterListWarningsModel stays null.
                case GET_FILES_RESULT.SUCCESS:
                    // No warnings needed since the file loaded succesfully
                    break;
                // CONNECTION_ERROR and any value not listed above are reported as an unreachable
                // location.
                case GET_FILES_RESULT.CONNECTION_ERROR:
                default:
                    HandleInvalidPath();
                    break;
            }
        }

        /// <summary>
        /// Creates the warnings shown when the shared system configuration cannot be saved.
        /// </summary>
        public SharedConfigurationWarningsViewModel()
        {
            // Both commands must exist before HandleSaveSharedFileError runs, since it binds one
            // to each button.
            ConfirmationButtonCommand = new AsyncDelegateCommand<ICloseable>(ExecuteConfirmationButtonCommand);
            DeclinationButtonCommand = new AsyncDelegateCommand<ICloseable>(ExecuteDeclinationButtonCommand);

            HandleSaveSharedFileError();
        }

        /// <summary>
        /// A null window makes this a no-op. Otherwise DialogResult is set to true before Close, so
        /// the code that opened the dialog sees a confirmation. It returns a completed task, so the
        /// async command finishes synchronously.
        /// </summary>
        private static Task ExecuteConfirmationButtonCommand(ICloseable window)
        {
            if (window != null)
            {
                window.DialogResult = true;
                window.Close();
            }
            return Task.CompletedTask;

        }
        /// <summary>
        /// The mirror of the confirmation handler, with DialogResult false. Only the save-error
        /// layout binds it.
        /// </summary>
        private static Task ExecuteDeclinationButtonCommand(ICloseable window)
        {
            if (window != null)
            {
                window.DialogResult = false;
                window.Close();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles DESERIALIZE_ERROR. The label is fixed and only the message depends on the mode.
        /// Single-file mode mentions the cached copy when one exists. Multi-file mode lists the
        /// failed files when there are any.
        /// </summary>
        private void HandleCorruptFile()
        {
            _masterListWarningsModel = new MasterListWarningsModel()
            {
                WarningLabel = PhoenixStrings.SharedMasterSystemsListFileErrorWarningLabel,
                Button1Label = _cacheFilesExist ? PhoenixStrings.UseLocalFileButtonLabel : PhoenixStrings.OkButton,
                Button1Action = ConfirmationButtonCommand
            };

            if (_loginManager.ConfigurationModel.UseSingleSharedConfigFile)
            {
                if (_cacheFilesExist)
                {
                    var fileIO = new FileIO();
                    // Relies on CorruptFiles holding at least one entry. GetCacheFileName keeps
                    // only the file name, so a corrupt shared file sites.xml maps to sites.xml in
                    // the local cache directory.
                    string sharedFilePath = SharedSystemsConfigurationHelper.GetCacheFileName(_loadResult.CorruptFiles[0]);
                    var creationTime = fileIO.GetCreationTime(sharedFilePath);
                    // The cached file's creation time fills the note, with the short date as the
                    // first argument and the long time as the second, both in the current
                    // culture's format.
                    string useLocalFileMessage = string.Format(PhoenixStrings.SharedMasterSystemsListUseLocalFileMessage, creationTime.ToShortDateString(), creationTime.ToLongTimeString());

                    _masterListWarningsModel.WarningMessage = string.Format(EXTENDED_WARNING_MESSAGE_FORMAT, PhoenixStrings.SharedMasterSystemsListCorruptMessage, useLocalFileMessage);
                }
                else
                {
                    _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileCorruptFileMessage;
                }
            }
            else
            {
                // CorruptFiles holds the names that failed to deserialize. When it is empty there
                // is nothing to list, so the general corrupt-file message is shown.
                if (_loadResult.CorruptFiles.Count > 0)
                {
                    _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListMultipleFilesCorruptFileMessage;
                    _masterListWarningsModel.MissingOrCorruptFiles = _loadResult.CorruptFiles;
                }
                else
                {
                    _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileCorruptFileMessage;
                }
            }
        }

        /// <summary>
        /// Handles FILE_NOT_FOUND. The label is chosen per branch so it can tell apart a missing
        /// file with or without a cached copy, some invalid files, and no files at all.
        /// </summary>
        private void HandleFileNotFound()
        {
            _masterListWarningsModel = new MasterListWarningsModel()
            {
                Button1Label = _cacheFilesExist ? PhoenixStrings.UseLocalFileButtonLabel : PhoenixStrings.OkButton,
                Button1Action = ConfirmationButtonCommand
            };

            if (_loginManager.ConfigurationModel.UseSingleSharedConfigFile)
            {
                if (_cacheFilesExist)
                {
                    var fileIO = new FileIO();
                    // The cache name comes from the configured shared path, because CorruptFiles
                    // holds only deserialization failures.
                    string sharedFilePath = SharedSystemsConfigurationHelper.GetCacheFileName(_loginManager.ConfigurationModel.SharedSystemsConfigPath);
                    var creationTime = fileIO.GetCreationTime(sharedFilePath);
                    string useLocalFileMessage = string.Format(PhoenixStrings.SharedMasterSystemsListUseLocalFileMessage, creationTime.ToShortDateString(), creationTime.ToLongTimeString());

                    _masterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListNoListWarningLabel;
                    _masterListWarningsModel.WarningMessage = string.Format(EXTENDED_WARNING_MESSAGE_FORMAT, PhoenixStrings.SharedMasterSystemsListDoesNotExistMessage, useLocalFileMessage);
                }
                else
                {
                    _masterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListNoFileWarningLabel;
                    _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileDoesNotExistMessage;
                }
            }
            else
            {
                // A nonempty CorruptFiles here means some files were found but failed to parse, so
                // their names are shown.
                if (_loadResult.CorruptFiles.Count > 0)
                {
                    _masterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListMissingOrInvalidFilesWarningLabel;
                    _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListMultipleFilesCorruptFileMessage;
                    _masterListWarningsModel.MissingOrCorruptFiles = _loadResult.CorruptFiles;
                }
                else
                {
                    _masterListWarningsModel.WarningLabel = PhoenixStrings.SharedMasterSystemsListNoFilesWarningLabel;
                    _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListNoValidFilesMessage;
                }
            }
        }

        /// <summary>
        /// Handles CONNECTION_ERROR and unmatched results. Unlike the corrupt and not-found
        /// handlers, it does not branch on UseSingleSharedConfigFile. The cached-copy note always
        /// uses the cache name derived from SharedSystemsConfigPath.
        /// </summary>
        private void HandleInvalidPath()
        {
            _masterListWarningsModel = new MasterListWarningsModel()
            {
                WarningLabel = PhoenixStrings.ConnectionErrorWarningLabel,
                Button1Label = _cacheFilesExist ? PhoenixStrings.UseLocalFileButtonLabel : PhoenixStrings.OkButton,
                Button1Action = ConfirmationButtonCommand
            };

            if (_cacheFilesExist)
            {
                var fileIO = new FileIO();
                string sharedFilePath = SharedSystemsConfigurationHelper.GetCacheFileName(_loginManager.ConfigurationModel.SharedSystemsConfigPath);
                var creationTime = fileIO.GetCreationTime(sharedFilePath);
                string useLocalFileMessage = string.Format(PhoenixStrings.SharedMasterSystemsListUseLocalFileMessage, creationTime.ToShortDateString(), creationTime.ToLongTimeString());

                _masterListWarningsModel.WarningMessage = string.Format(EXTENDED_WARNING_MESSAGE_FORMAT, PhoenixStrings.SharedMasterSystemsListFileLocationUnreachableMessage, useLocalFileMessage);
            }
            else
            {
                _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterSystemsListFileLocationUnreachableMessage;
            }
        }

        /// <summary>
        /// Handles AUTHENTICATION_ERROR. It has the same shape as HandleInvalidPath, with the
        /// authorization label and message.
        /// </summary>
        private void HandleUnauthorized()
        {
            _masterListWarningsModel = new MasterListWarningsModel
            {
                WarningLabel = PhoenixStrings.SharedMasterListAuthorizedWarningLabel,
                Button1Label = _cacheFilesExist ? PhoenixStrings.UseLocalFileButtonLabel : PhoenixStrings.OkButton,
                Button1Action = ConfirmationButtonCommand
            };

            if (_cacheFilesExist)
            {
                var fileIO = new FileIO();
                string sharedFilePath = SharedSystemsConfigurationHelper.GetCacheFileName(_loginManager.ConfigurationModel.SharedSystemsConfigPath);
                var creationTime = fileIO.GetCreationTime(sharedFilePath);
                string useLocalFileMessage = string.Format(PhoenixStrings.SharedMasterSystemsListUseLocalFileMessage, creationTime.ToShortDateString(), creationTime.ToLongTimeString());

                _masterListWarningsModel.WarningMessage = string.Format(EXTENDED_WARNING_MESSAGE_FORMAT, PhoenixStrings.SharedMasterListAuthorizedWarningMessage, useLocalFileMessage);
            }
            else
            {
                _masterListWarningsModel.WarningMessage = PhoenixStrings.SharedMasterListAuthorizedWarningMessage;
            }
        }

        /// <summary>
        /// The only layout with two buttons. Button1 runs the declination command (DialogResult
        /// false) to discard changes, and Button2 runs the confirmation command (DialogResult true)
        /// to save locally. It reads neither _cacheFilesExist nor the login manager, which are
        /// unset on this path.
        /// </summary>
        private void HandleSaveSharedFileError()
        {
            _masterListWarningsModel = new MasterListWarningsModel()
            {
                WarningLabel = PhoenixStrings.ConnectionErrorWarningLabel,
                WarningMessage = PhoenixStrings.CannotSaveSharedSystemConfigurationMessage,
                Button1Label = PhoenixStrings.DeleteAllChangesButtonLabel,
                Button1Action = DeclinationButtonCommand,
                Button2Label = PhoenixStrings.SaveToLocalDiskButtonLabel,
                Button2Action = ConfirmationButtonCommand
            };
        }
    }
}
