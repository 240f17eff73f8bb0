using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;


namespace Dranetia.Phoenix.UI.Tags
{
    public class AddFolderTagDialogViewModel : SeViewModelBase
    {
        private readonly ISerSystem _system;
        private readonly FolderTagTreeNodeModel _node;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly FolderTagsViewModel _folderTagsViewModel;
        public string ParentId;

        private string _folderTagName;
        /// <summary>
        /// Name of the new folder tag
        /// </summary>
        public string FolderTagName
        {
            get => _folderTagName;
            set => Set(ref _folderTagName, value);
        }

        private bool _createAsChild;
        /// <summary>
        /// If true, directive from user is that this will be a new child folder tag in the specified ParentFolderTag.
        /// Otherwise, it will be created at the root level and no parent folder tag will be specified.
        /// </summary>
        public bool CreateAsChild
        {
            get => _createAsChild;
            set => Set(ref _createAsChild, value);
        }

        private bool _closeRequested;
        /// <summary>
        /// Set to true once SaveAndCloseCommand has run without a window to close, which signals the dialog
        /// to close itself.
        /// </summary>
        public bool CloseRequested
        {
            get => _closeRequested;
            set => Set(ref _closeRequested, value);
        }

        public RelayCommand<Window> SaveAndCloseCommand { get; private set; }

        private readonly IList<ISerTag> _folderTags;
        public IList<ISerTag> FolderTags => _folderTags;

        private ISerTag _parentFolderTag;
        public ISerTag ParentFolderTag
        {
            get => _parentFolderTag;
            set => Set(ref _parentFolderTag, value);
        }

        private bool _showWarning;
        /// <summary>
        /// Displays a custom warning when the folder tag name is not valid.
        /// </summary>
        public bool ShowWarning
        {
            get => _showWarning;
            set => Set(ref _showWarning, value);
        }

        private string _warningText;
        public string WarningText
        {
            get => _warningText;
            set => Set(ref _warningText, value);
        }

        public bool TagAdded { get; private set; }

        public AddFolderTagDialogViewModel(ISerSystem system, IList<ISerTag> folderTags, FolderTagTreeNodeModel node,
                                           IGlobalWindowManager globalWindowManager, FolderTagsViewModel folderTagsViewModel)
        {
            _system = system;
            _folderTags = folderTags;
            _node = node;
            _globalWindowManager = globalWindowManager;
            _folderTagsViewModel = folderTagsViewModel;

            SaveAndCloseCommand = new RelayCommand<Window>(ExecuteSaveAndCloseCommand, CanExecuteSaveAndCloseCommand);

            if (node != null)
            {
                ParentFolderTag = node.Tag;
                CreateAsChild = true;
            }
            else
            {
                ParentFolderTag = null;
                CreateAsChild = false;
            }
        }

        /// <summary>
        /// async void: exceptions after the first await are caught below, because nothing awaits
        /// this method.
        /// </summary>
        private async void ExecuteSaveAndCloseCommand(Window window)
        {
            string name = FolderTagName;

            try
            {
                // Cleared on every save so a top-level folder never inherits a parent ID from an
                // earlier attempt.
                ParentId = null;

                if (CreateAsChild)
                {
                    var parent = ParentFolderTag;
                    // CanExecute rejects CreateAsChild with no parent, so the parent is assumed
                    // non-null here.
                    ParentId = parent.ID;
                }

                var user = await _system.GetUserAsync();
                await user.AddNewFolderTag(name, ParentId);
                TagAdded = true;
            }
            catch (Exception ex)
            {
                // Any failure leaves TagAdded false and shows one generic error; the dialog closes
                // either way.
                Log.DebugException(ex);
                _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.FolderTagAddErrorTitle, PhoenixStrings.FolderTagAddErrorText));
                TagAdded = false;
            }
            finally
            {
                // Closes the window passed from the Save button; without one, CloseRequested makes
                // the dialog close itself.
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

        private bool CanExecuteSaveAndCloseCommand(Window w)
        {
            // Runs on every CanExecute query, so validation also refreshes the warning text shown
            // in the dialog.
            return ValidateFolderName();
        }

        /// <summary>
        /// Returns true if the name is unique in the parent, false if there is a node in the parent folder that contains a node with the same name.
        /// </summary>
        private bool CheckNameUniqueInParent()
        {
            //Track down a PARENT to the item in question
            TreeNodeModel parentNode = null;
            if (CreateAsChild)
            {
                // With no tree node found for the parent, the check below passes and the server
                // decides on duplicates.
                parentNode = _folderTagsViewModel.FindTreeNodeModelById(ParentFolderTag.ID);
            }
            else
            {
                parentNode = _folderTagsViewModel.currentSystemNode;
            }
            if (parentNode == null)
            {
                return true;
            }
            // Comparison is exact and case-sensitive, and only sibling folders count; "News" and
            // "news" are both allowed.
            return !parentNode.Children.Any(tn => tn is FolderTagTreeNodeModel && tn.Caption == FolderTagName);
        }

        /// <summary>
        /// Returns true if the input is validated.
        /// </summary>
        public bool ValidateFolderName()
        {
            // No warning here, since a missing parent is a selection still to be made, not a bad
            // name; Save stays disabled.
            if (CreateAsChild && (ParentFolderTag == null))
            {
                ShowWarning = false;
                return false;
            }
            // Whitespace-only names pass this check.
            if (String.IsNullOrEmpty(FolderTagName))
            {
                ShowWarning = true;
                WarningText = PhoenixStrings.BlankFolderTagWarningText;
                return false;
            }
            // Commas are refused, since the collapsed tag models join values with commas.
            if (FolderTagName.Any(c => c == ','))
            {
                ShowWarning = true;
                WarningText = PhoenixStrings.BadCharsInFolderTagNameWarningText;
                return false;
            }
            // Order matters: the blank and comma checks run first, so a duplicate is reported only
            // for an otherwise well-formed name.
            if (!String.IsNullOrEmpty(FolderTagName) && !CheckNameUniqueInParent())
            {
                ShowWarning = true;
                WarningText = PhoenixStrings.DuplicateFolderTagWarningText;
                return false;
            }
            // 64 characters pass; 65 fail.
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



        public override void Cleanup()
        {
            // Drops the reference to the selected parent tag before base cleanup.
            _parentFolderTag = null;
            base.Cleanup();

        }
    }
}
