/*
 * Backs the dialog that adds or edits a saved workspace's name, keyboard shortcut and global flag.
 * The constructor either builds a blank workspace in add mode or takes the given one in edit mode.
 * It then fills the shortcut list with a placeholder at index 0 and seeds the editable properties.
 * Those property setters revalidate the name and recheck shortcut conflicts. SaveCommand
 * overwrites a conflicting shortcut if needed, copies the edited values into the definition and
 * saves it through the workspace manager. Save failures are logged and reported in an error
 * dialog.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class WorkspaceEditWindowViewModel : SeViewModelBase
    {
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ISecurityManager _securityManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private string _name;
        private int _keyboardShortcutIndex;
        private bool _saveAsGlobalWorkspace;
        private IList<string> _shortcuts;
        private bool _isShortcutAlreadyUsed;
        private bool _isProcessing;
        private EditMode _editMode;
        private bool _showDuplicateNameWarning;
        private bool _showEmptyNameError;
        private bool _showNoAvailableShortcutsWarning;

        public WorkspaceEditWindowViewModel(WorkspaceDefinitionModel workspaceDefinition, IKeyboardShortcutManager keyboardShortcutManager, IWorkspaceManager workspaceManager, ISecurityManager securityManager, IGlobalWindowManager globalWindowManager)
        {
            _keyboardShortcutManager = keyboardShortcutManager;
            _workspaceManager = workspaceManager;
            _securityManager = securityManager;
            _globalWindowManager = globalWindowManager;

            // With no definition given, a new workspace is built with an empty Guid, the
            // new-workspace name, one prime window and an empty window list, and it is wrapped as
            // a dirty model.
            if (workspaceDefinition == null)
            {
                var serWorkspace = _workspaceManager.CreateWorkspace();
                serWorkspace.Id = Guid.Empty;
                serWorkspace.Name = PhoenixStrings.NewSavedWorkspace;
                serWorkspace.WorkspacePresetIndex = 0;
                serWorkspace.PrimeWindow = _workspaceManager.CreateWindow();
                serWorkspace.Windows = new List<ISerWindow>();
                WorkspaceDefinition = new WorkspaceDefinitionModel(serWorkspace, _workspaceManager.CurrentUser, _securityManager.SerSystem) { IsDirty = true };
                EditMode = EditMode.Add;
            }
            else
            {
                WorkspaceDefinition = workspaceDefinition;
                EditMode = EditMode.Edit;
            }

            SaveCommand = new AsyncDelegateCommand<IWorkspaceEditWindow>(ExecuteSaveCommand, CanExecuteSaveCommand);
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand, CanExecuteCancelCommand);

            // The existing shortcut is captured first. If the manager's list does not offer it, it
            // is put at the head of the list so it stays selectable.
            var existingKeyboardShortcut = WorkspaceDefinition.KeyboardShortcut;
            Shortcuts = _keyboardShortcutManager.GetKeyboardShortcutsForTabsAndWorkspaces().ToList();
            if (existingKeyboardShortcut.HasValue() && !_shortcuts.Contains(existingKeyboardShortcut))
            {
                Shortcuts.AddHead(existingKeyboardShortcut);
            }

            // This runs before the placeholder is inserted, so only real shortcuts are tested. An
            // empty list yields true, because All over an empty sequence is true.
            ShowNoAvailableShortcutsWarning = Shortcuts.All(s => _keyboardShortcutManager.IsUsed(s));

            // The placeholder sits at index 0, so index 0 means "no shortcut"; see
            // KeyboardShortcut.
            Shortcuts.AddHead(PhoenixStrings.ShortcutComboBoxDefaultText);

            // Setting Name runs ValidateName, which reads WorkspaceDefinition, so this must come
            // after WorkspaceDefinition is assigned.
            Name = WorkspaceDefinition.Name;
            // Example: for the list [placeholder, F1, F2] and an existing F2, the index is 2. A
            // null or unlisted shortcut gives -1, which is clamped to 0, the placeholder.
            KeyboardShortcutIndex = Shortcuts.IndexOf(existingKeyboardShortcut);
            if (KeyboardShortcutIndex < 0)
            {
                KeyboardShortcutIndex = 0;
            }

            // This is assigned last, so its setter rechecks the shortcut conflict with the final
            // index already in place.
            SaveAsGlobalWorkspace = WorkspaceDefinition.SaveAsGlobalWorkspace;
        }

        public WorkspaceDefinitionModel WorkspaceDefinition { get; }

        public IAsyncCommand<IWorkspaceEditWindow> SaveCommand { get; }

        public RelayCommand<ICloseable> CancelCommand { get; }
        
        /// <summary>
        /// Cancel is always enabled and only closes the window; a null window is ignored.
        /// </summary>
        private bool CanExecuteCancelCommand(ICloseable obj) => true;

        private void ExecuteCancelCommand(ICloseable obj) => obj?.Close();

        private bool CanExecuteSaveCommand(IWorkspaceEditWindow obj) => ValidateObject();

        private async Task ExecuteSaveCommand(IWorkspaceEditWindow obj)
        {
            // closeWindow stays true both on success and after an exception, so a failed save
            // still closes the window once the error dialog has been shown.
            var closeWindow = true;
            var focusNameField = false;

            IsProcessing = true;
            try
            {
                // An empty name keeps the window open and returns focus to the name box. The
                // return still passes through the finally block.
                if (ShowEmptyNameError)
                {
                    closeWindow = false;
                    focusNameField = true;
                    return;
                }

                // When the chosen shortcut conflicts, an overwrite request is sent before saving.
                // Its type follows the global flag, and its owner is the workspace's owner.
                if (IsShortcutAlreadyUsed)
                {
                    var overwriteRequest = new OverwritePresetShortcutRequest();
                    overwriteRequest.Shortcut = KeyboardShortcut;
                    overwriteRequest.Type = SaveAsGlobalWorkspace ? PresetShortcutType.GlobalShortcut : PresetShortcutType.PersonalShortcut;
                    overwriteRequest.Owner = WorkspaceDefinition.Owner;
                    await _workspaceManager.OverwriteWorkspaceShortcuts(new List<OverwritePresetShortcutRequest>() { overwriteRequest });
                }

                // Edited values reach the definition only here, so cancelling leaves an edited
                // definition unchanged. Trailing spaces are trimmed at this point.
                WorkspaceDefinition.Name = Name.Trim();
                WorkspaceDefinition.KeyboardShortcut = KeyboardShortcut;
                WorkspaceDefinition.SaveAsGlobalWorkspace = SaveAsGlobalWorkspace;
                await _workspaceManager.SaveWorkspacesAsync(new List<WorkspaceDefinitionModel>() { WorkspaceDefinition });
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.WorkspaceSaveFailedTitle, width: 300));
            }
            finally
            {
                // This runs on every path, including the early return for an empty name and any
                // exception.
                IsProcessing = false;
                if (closeWindow)
                {
                    obj?.Close();
                }
                else if (focusNameField)
                {
                    obj?.FocusNameField();
                }
            }
        }

        private void ValidateName()
        {
            // A duplicate name only raises a warning flag, whereas an empty name stops
            // ExecuteSaveCommand.
            ShowDuplicateNameWarning = NameIsDuplicate();
            ShowEmptyNameError = string.IsNullOrEmpty(Name);
        }

        private void UpdateIsShortcutAlreadyUsed()
        {
            bool isShortcutAlreadyUsed = false;
            // The conflict check runs only when a shortcut is selected and IsDifferent reports
            // that it differs from the stored one; otherwise the flag is cleared.
            if (KeyboardShortcut.HasValue() && KeyboardShortcut.IsDifferent(WorkspaceDefinition.KeyboardShortcut))
            {
                // The lookup covers workspaces only and passes this workspace's global flag, Id
                // and owner.
                isShortcutAlreadyUsed = _workspaceManager.IsKeyboardShortcutInUse(KeyboardShortcut, SaveAsGlobalWorkspace, WorkspaceDefinition.Id, WorkspaceDefinition.Owner, KeyboardShortcutSearchOptions.WorkspacesOnly);
            }

            IsShortcutAlreadyUsed = isShortcutAlreadyUsed;
        }

        private bool NameIsDuplicate()
        {
            // The comparison ignores case in the current culture, so "Ops" and "OPS" clash. The
            // workspace being edited is excluded by Id; a new workspace's Id is Guid.Empty.
            return _workspaceManager.WorkspaceDefinitions.Any(w => !Equals(WorkspaceDefinition.Id, w.Id) && string.Equals(Name, w.Name, StringComparison.CurrentCultureIgnoreCase));
        }

        [Required(AllowEmptyStrings = false, ErrorMessage = "Workspace name is required.")]
        public string Name
        {
            get => _name;
            set
            {
                // TrimStart with an empty array strips leading whitespace, so " Alpha" becomes
                // "Alpha" and an all-space entry becomes empty, which raises the empty-name error.
                // Null stays null and also raises that error.
                if (Set(ref _name, value?.TrimStart(new char[]{})))
                {
                    ValidateName();
                }
            }
        }

        public bool ShowDuplicateNameWarning
        {
            get => _showDuplicateNameWarning;
            set => Set(ref _showDuplicateNameWarning, value);
        }

        public bool ShowEmptyNameError
        {
            get => _showEmptyNameError;
            set => Set(ref _showEmptyNameError, value);
        }

        public int KeyboardShortcutIndex
        {
            get => _keyboardShortcutIndex;
            set
            {
                if (Set(ref _keyboardShortcutIndex, value))
                {
                    // Picking a real shortcut hides the no-shortcuts warning; going back to the
                    // placeholder does not show it again.
                    if (value > 0)
                    {
                        ShowNoAvailableShortcutsWarning = false;
                    }
                    UpdateIsShortcutAlreadyUsed();
                }
            }
        }

        public bool SaveAsGlobalWorkspace
        {
            get => _saveAsGlobalWorkspace;
            set
            {
                if (Set(ref _saveAsGlobalWorkspace, value))
                {
                    UpdateIsShortcutAlreadyUsed();
                }
            }
        }

        public IList<string> Shortcuts
        {
            get => _shortcuts;
            private set => Set(ref _shortcuts, value);
        }

        /// <summary>
        /// Set only by UpdateIsShortcutAlreadyUsed; when true, saving first sends an overwrite
        /// request for the shortcut.
        /// </summary>
        public bool IsShortcutAlreadyUsed
        {
            get => _isShortcutAlreadyUsed;
            set => Set(ref _isShortcutAlreadyUsed, value);
        }

        public bool ShowNoAvailableShortcutsWarning
        {
            get => _showNoAvailableShortcutsWarning;
            set => Set(ref _showNoAvailableShortcutsWarning, value);
        }

        public bool IsProcessing
        {
            get => _isProcessing;
            set => Set(ref _isProcessing, value);
        }

        /// <summary>
        /// Index 0 or below maps to null, never to the placeholder text, so a workspace saved with
        /// the placeholder selected has no shortcut.
        /// </summary>
        private string KeyboardShortcut => KeyboardShortcutIndex > 0 ? Shortcuts.Get(KeyboardShortcutIndex) : null;

        public EditMode EditMode
        {
            get => _editMode;
            private set => Set(ref _editMode, value);
        }
    }
}
