/*
 * Backs the dialog for renaming a folder tag. ValidateFolderName is the save command's CanExecute,
 * so the warning flag and text are refreshed each time the command's availability is queried.
 * Saving writes the new name onto the tag and awaits SaveAsync. On failure or exception it
 * restores the original name and shows an error dialog. In every case it then closes the window it
 * was passed or, with none, raises CloseRequested for a bound view to act on.
 */
using Dranetia.Serenity.Interfaces;

using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Core;

using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Util;

using Dranetia.Phoenix.UI.ViewModel;
using System.Linq;
using System.Windows;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Tags
{
    public class EditFolderTagDialogViewModel : SeViewModelBase
    {
        private readonly ISerTag _folderTag;
        private readonly TreeNodeModel _parentNode;
        private readonly IGlobalWindowManager _globalWindowManager;

        /// <summary>
        /// Name at open time, kept so that a failed save can put it back on the tag.
        /// </summary>
        private string _originalFolderTagName;
        private string _folderTagName;
        private bool _closeRequested;
        private bool _showWarning;
        private string _warningText;

        public EditFolderTagDialogViewModel(ISerTag folderTag, TreeNodeModel parentNode, IGlobalWindowManager globalWindowManager)
        {
            _folderTag = folderTag;
            _parentNode = parentNode;
            _globalWindowManager = globalWindowManager;
            
            FolderTagName = folderTag.Name;
            OriginalFolderTagName = folderTag.Name;
            
            SaveAndCloseCommand = new RelayCommand<Window>(ExecuteSaveAndCloseCommand, CanExecuteSaveAndCloseCommand);
            TagUpdated = false;
        }

        public RelayCommand<Window> SaveAndCloseCommand { get; private set; }

        /// <summary>
        /// Stays false until a save reports success, and becomes false again if a later save fails.
        /// </summary>
        public bool TagUpdated { get; private set; }

        public string OriginalFolderTagName
        {
            get => _originalFolderTagName;
            set => Set(ref _originalFolderTagName, value);
        }

        public string FolderTagName
        {
            get => _folderTagName;
            set => Set(ref _folderTagName, value);
        }

        public bool CloseRequested
        {
            get => _closeRequested;
            set => Set(ref _closeRequested, value);
        }

        public bool ShowWarning
        {
            get => _showWarning;
            set => Set(ref _showWarning, value);
        }

        public string WarningText
        {
            get => _warningText;
            set => Set(ref _warningText, value);
        }

        private async void ExecuteSaveAndCloseCommand(Window window)
        {
            try
            {
                // The new name goes onto the tag before SaveAsync is awaited, so the finally block
                // must restore OriginalFolderTagName on failure; otherwise the tag object would
                // keep the unsaved name.
                _folderTag.Name = FolderTagName;
                var operationResult = await _folderTag.SaveAsync();
                TagUpdated = operationResult.IsSuccess;
            }
            catch (System.Exception e)
            {
                // An exception is logged and counted as a failed save, so it goes through the same
                // restore-and-error path as an unsuccessful result.
                Log.DebugException(e);
                TagUpdated = false;
            }
            finally
            {
                if (!TagUpdated)
                {
                    _folderTag.Name = OriginalFolderTagName;
                    _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.FolderTagEditErrorTitle, PhoenixStrings.FolderTagEditErrorText, null, 300));
                }

                // When no window is passed, setting CloseRequested lets a view that binds it close
                // itself; EditFolderTagDialog binds DataContext.CloseRequested and closes when the
                // value turns true.
                if (window != null)
                {
                    window.Close();
                }
                else
                {
                    CloseRequested = true;
                }
            }
        }

        /// <summary>
        /// Only sibling FolderTagTreeNodeModel nodes count, and the comparison is ordinal and
        /// case-sensitive, so "Work" and "work" are treated as different names.
        /// </summary>
        private bool CheckNameUniqueInParent()
        {
            // Check existing children first - prevent name changing to existing child name
            var sameNameFolderTag = _parentNode.Children.Any(tn => (tn is FolderTagTreeNodeModel) && tn.Caption == FolderTagName);
            return !sameNameFolderTag;
        }
        /// <summary>
        /// Checks run in order: blank, comma, duplicate, length. The first failure sets ShowWarning
        /// and its WarningText and returns false, and passing all checks clears both. Example: with
        /// siblings "A" and "B" while editing "A", typing "B" gives the duplicate warning. Keeping
        /// "A" passes, because the uniqueness check is skipped when the name equals the tag's
        /// current name.
        /// </summary>
        public bool ValidateFolderName()
        {
            if (string.IsNullOrEmpty(FolderTagName))
            {
                ShowWarning = true;
                WarningText = PhoenixStrings.BlankFolderTagWarningText;
                return false;
            }
            
            if (FolderTagName.Contains(','))
            {
                ShowWarning = true;
                WarningText = PhoenixStrings.BadCharsInFolderTagNameWarningText;
                return false;

            }

            if (!string.IsNullOrEmpty(FolderTagName) && (FolderTagName != _folderTag.Name) && !CheckNameUniqueInParent())
            {
                ShowWarning = true;
                WarningText = PhoenixStrings.DuplicateFolderTagWarningText;
                return false;

            }

            // Length counts UTF-16 characters, so 64 passes and 65 fails; this check is reached
            // only after the earlier checks pass.
            if (FolderTagName.Length > 64)
            {
                ShowWarning = true;
                WarningText = PhoenixStrings.FolderTagNameLengthErrorText;
                return false;
            }

            ShowWarning = false;
            WarningText = string.Empty;
            return true;
        }

        private bool CanExecuteSaveAndCloseCommand(Window w)
        {
            return ValidateFolderName();
        }
    }
}
