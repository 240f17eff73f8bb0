/*
 * Backs a settings page where the user views, filters and rebinds keyboard shortcuts for each
 * configurable action and saves them to either personal or global preferences. On construction,
 * and again whenever the selected profile changes, UpdateBindings rebuilds one
 * ShortcutBindingsModel per default action from stored global and user preferences, falling back
 * to the built-in defaults. Key presses arrive through ShortcutBindingKeysCommand, which validates
 * them, resolves conflicts with other actions and marks the page dirty. Save, cancel and
 * restore-defaults then act on the same model list, and IsDirty drives which buttons and profile
 * choices the view enables. The filtered, grouped view of that list is what the page displays.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// The ViewModel to support the Shortcut Bindings user settings page.
    /// </summary>
    public class ShortcutBindingsViewModel : SeViewModelBase
    {
        private const ShortcutKeysProfile DEFAULT_SHORTCUT_KEYS_PROFILE = ShortcutKeysProfile.Personal;
        private const ShortcutKeysPeripheral DEFAULT_SHORTCUT_KEYS_PERIPHERAL = ShortcutKeysPeripheral.Keyboard;

        private readonly IWorkspaceManager _workspaceManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ILoginManager _loginManager;
        private readonly ISecurityManager _securityManager;
        /// <summary>
        /// Backing list shared with _shortcutBindingsCollectionView; it is cleared and refilled in
        /// place, so the view only shows changes after Refresh is called.
        /// </summary>
        private readonly List<ShortcutBindingsModel> _shortcutBindings = new List<ShortcutBindingsModel>();
        private readonly ListCollectionView _shortcutBindingsCollectionView;
        /// <summary>
        /// Turns a PhoenixAction value into its description text so the filter can match against
        /// the name the user sees.
        /// </summary>
        private readonly EnumValueToDescriptionConverter _enumConverter = new EnumValueToDescriptionConverter();
        private ShortcutBindingsModel _selectedShortcutBinding;
        private ShortcutKeysProfile _selectedShortcutKeysProfile;
        private ShortcutKeysPeripheral _selectedShortcutKeysPeripheral;
        /// <summary>
        /// Page-level flag the view binds to; each ShortcutBindingsModel also carries its own
        /// input-mode flag, which the commands set separately.
        /// </summary>
        private bool _isShortcutKeyInputMode;
        private bool _isSaveInProgress;
        private bool _isUpdating;
        private bool _isDirty;
        private string _filterText;
        private bool _filterEnabled;

        /// <summary>
        /// Commands and the collection view are set up before the first load, because the
        /// fire-and-forget UpdateBindings call at the end fills the list the view wraps.
        /// </summary>
        public ShortcutBindingsViewModel(IWorkspaceManager workspaceManager,
                                         ISecurityManager securityManager,
                                         IGlobalWindowManager globalWindowManager,
                                         ILoginManager loginManager)
        {
            _workspaceManager = workspaceManager;
            _securityManager = securityManager;
            _globalWindowManager = globalWindowManager;
            _loginManager = loginManager;

            SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(ExecuteSelectionChangedCommand);
            ShortcutBindingKeysCommand = new RelayCommand<KeyCombination>(ExecuteShortcutBindingKeysCommand);
            UnsavedChangesCommand = new RelayCommand(ExecuteUnsavedChangesCommand);
            SaveSettingsCommand = new AsyncDelegateCommand(ExecuteSaveSettingsCommand);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);
            RestoreDefaultsCommand = new RelayCommand(ExecuteRestoreDefaultsCommand);
            ClearFilterCommand = new RelayCommand(ExecuteClearFilterCommand);

            // Grouping reads a GroupName property on each model, and the Filter delegate runs on
            // every Refresh, hiding non-configurable actions and applying the search text.
            _shortcutBindingsCollectionView = new ListCollectionView(_shortcutBindings);
            _shortcutBindingsCollectionView.Filter = ShortcutBindingsFilter;
            _shortcutBindingsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));

            if (UseMultipleSites)
            {
                // The field is set directly so that only the load below runs.
                _selectedShortcutKeysProfile = ShortcutKeysProfile.MultiSite;
                Profiles = new ObservableCollection<ShortcutKeysProfile>() { ShortcutKeysProfile.MultiSite };
            }
            else
            {
                // Outside multi-site mode the user can switch between the personal and global
                // profiles; the profile field keeps its enum default until the user picks one.
                Profiles = new ObservableCollection<ShortcutKeysProfile>() { ShortcutKeysProfile.Personal, ShortcutKeysProfile.Global };
            }

            // Must be assigned before UpdateBindings runs, since that method iterates these
            // defaults to decide which actions appear and uses them as the fallback when no global
            // preferences exist.
            DefaultBindings = DefaultKeyMappings.GetKeyboardDefaults();

            // Not awaited, so the constructor returns while the bindings are still loading;
            // IsUpdating reports the load to the view.
            UpdateBindings().RunAsync();
        }

        #region Commands

        /// <summary>
        /// Called when the selection of the binding table has changed.
        /// </summary>
        public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; private set; }

        /// <summary>
        /// Called when Key Combination is bound for a particular shortcut
        /// </summary>
        public RelayCommand<KeyCombination> ShortcutBindingKeysCommand { get; private set; }

        /// <summary>
        /// Prompts the user about unsaved changes
        /// </summary>
        public RelayCommand UnsavedChangesCommand { get; private set; }

        /// <summary>
        /// Command to save shortcut bindings settings.
        /// </summary>
        public IAsyncCommand SaveSettingsCommand { get; private set; }

        /// <summary>
        /// Command to cancel shortcut bindings settings changes.
        /// </summary>
        public RelayCommand CancelCommand { get; private set; }

        /// <summary>
        /// Command to restore the bindings back to their default bindings.
        /// </summary>
        public RelayCommand RestoreDefaultsCommand { get; private set; }

        #endregion Commands

        public bool UseMultipleSites
        {
            get
            {
                return _loginManager.ConfigurationModel.UseMultipleSites;
            }
        }

        /// <summary>
        /// Editing the Global profile requires the manage-views permission, which counts as absent
        /// when SerSystem is null. Any other profile (Personal or MultiSite) is always editable.
        /// </summary>
        public bool HasModifyPermission
        {
            get
            {
                return (_securityManager.SerSystem?.HasManageViewsPermission ?? false)
                       || SelectedShortcutKeysProfile != ShortcutKeysProfile.Global;
            }
        }

        /// <summary>
        /// Switching profile reloads the list and would discard unsaved edits, so selection is
        /// blocked while dirty; multi-site mode offers only one profile.
        /// </summary>
        public bool IsProfileSelectionEnabled
        {
            get
            {
                return !IsDirty && !UseMultipleSites;
            }
        }

        public string ProfileSelectionTooltip
        {
            get
            {
                if (!UseMultipleSites)
                {
                    return IsDirty ? PhoenixStrings.UnsavedChangesShortcutsTooltip : null;
                }
                else
                {
                    return PhoenixStrings.MSAModeShortcutsTooltip;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether a shortcut binding is currently waiting for key input.
        /// </summary>
        public bool IsShortcutKeyInputMode
        {
            get
            {
                return _isShortcutKeyInputMode;
            }
            set
            {
                Set("IsShortcutKeyInputMode", ref _isShortcutKeyInputMode, value);
            }
        }

        /// <summary>
        /// The user's stored bindings, or a copy of GlobalBindings when the user has none; filled
        /// only by UpdateBindings.
        /// </summary>
        private IReadOnlyDictionary<PhoenixAction, KeyCombination> CurrentBindings { get; set; }

        /// <summary>
        /// Stored global bindings, or a copy of DefaultBindings when no global shortcuts exist.
        /// </summary>
        private IReadOnlyDictionary<PhoenixAction, KeyCombination> GlobalBindings { get; set; }

        private IReadOnlyDictionary<PhoenixAction, KeyCombination> DefaultBindings { get; set; }

        /// <summary>
        /// Gets the ICollectionView of Shortcut Bindings models.
        /// </summary>
        public ICollectionView ShortcutBindingsCollectionView
        {
            get
            {
                return _shortcutBindingsCollectionView;
            }
        }

        /// <summary>
        /// Gets the Shortcut <see cref="ShortcutKeysProfile"/> options.
        /// </summary>
        public ObservableCollection<ShortcutKeysProfile> Profiles { get; }

        /// <summary>
        /// Gets or sets the selected Shortcut Action Model.
        /// </summary>
        public ShortcutBindingsModel SelectedShortcutBinding
        {
            get
            {
                return _selectedShortcutBinding;
            }
            set
            {
                Set("SelectedShortcutBinding", ref _selectedShortcutBinding, value);
            }
        }

        /// <summary>
        /// Gets or sets the Shortcut Key Profile <see cref="ShortcutKeysProfile"/>.
        /// </summary>
        public ShortcutKeysProfile SelectedShortcutKeysProfile
        {
            get
            {
                return _selectedShortcutKeysProfile;
            }
            set
            {
                // Set returns true only on an actual change, so picking the same profile again
                // neither raises the dependent notifications nor reloads. A change rebuilds the
                // list from storage, replacing every model.
                if (Set("SelectedShortcutKeysProfile", ref _selectedShortcutKeysProfile, value))
                {
                    NotifyPropertyChanged(nameof(HasModifyPermission));
                    NotifyPropertyChanged(nameof(IsApplyCancelEnabled));
                    UpdateBindings().RunAsync();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Shortcut Key Peripheral <see cref="ShortcutKeysPeripheral"/>.
        /// </summary>
        public ShortcutKeysPeripheral SelectedShortcutKeysPeripheral
        {
            get
            {
                return _selectedShortcutKeysPeripheral;
            }
            set
            {
                Set("SelectedShortcutKeysPeripheral", ref _selectedShortcutKeysPeripheral, value);
            }
        }

        /// <summary>
        /// Gets if the Shortcut Key Apply/Cancel should be enabled.
        /// </summary>
        public bool IsApplyCancelEnabled
        {
            get
            {
                // Example: with Global selected, no manage-views permission and one edited row,
                // IsDirty is true but HasModifyPermission is false, so Apply/Cancel stay disabled.
                return IsDirty && !IsSaveInProgress && HasModifyPermission;
            }
        }

        /// <summary>
        /// Gets if shortcut keys are being saved.
        /// </summary>
        public bool IsSaveInProgress
        {
            get
            {
                return _isSaveInProgress;
            }
            set
            {
                if (Set("IsSaveInProgress", ref _isSaveInProgress, value))
                {
                    NotifyPropertyChanged(nameof(IsApplyCancelEnabled));
                }
            }
        }

        /// <summary>
        /// Gets if the shortcuts are being updated with new bindings.
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                return _isUpdating;
            }
            set
            {
                Set("IsUpdating", ref _isUpdating, value);
            }
        }

        /// <summary>
        /// Gets whether the view model's state is dirty.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // The three dependent properties compute their value from IsDirty and have no
                // setters of their own, so they are re-announced here whenever it flips.
                if (Set("IsDirty", ref _isDirty, value))
                {
                    NotifyPropertyChanged("IsApplyCancelEnabled");
                    NotifyPropertyChanged("IsProfileSelectionEnabled");
                    NotifyPropertyChanged("ProfileSelectionTooltip");
                }
            }
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                // Each real change rebuilds the regex and refreshes the view through
                // FilterCollection; assigning the same text does nothing.
                if (Set(nameof(FilterText), ref _filterText, value))
                {
                    FilterCollection(value);
                }
            }
        }

        public bool FilterEnabled
        {
            get
            {
                return _filterEnabled;
            }
            set
            {
                Set(nameof(FilterEnabled), ref _filterEnabled, value);
            }
        }

        /// <summary>
        /// Command to clear filtering of Shortcuts.
        /// </summary>
        public RelayCommand ClearFilterCommand { get; private set; }

        /// <summary>
        /// Case-insensitive regex built from FilterText, or null when that text does not parse as a
        /// pattern; ShortcutBindingsFilter reads it on each Refresh.
        /// </summary>
        private Regex RegExp { get; set; }

        #region Load

        private async Task UpdateBindings()
        {
            // The list is cleared before the awaits, so the view may hold an empty or partly built
            // list until Refresh at the end; if a call throws, the error is only logged and the
            // list stays in that state.
            IsUpdating = true;
            try
            {
                _shortcutBindings.Clear();

                var globalPrefs = await _workspaceManager.GetGlobalPreferences();
                // Stored shortcuts are lists of key names and are turned back into KeyCombination
                // values here; a null preference object or null shortcut map makes the whole
                // sequence null, which selects the fallback.
                var globalBindings = globalPrefs?.KeyboardShortcuts?.Select(_ =>
                    KeyValuePair.Create(_.Key, KeyCombination.FromKeyList(_.Value)));
                globalBindings = globalBindings ?? DefaultBindings;
                GlobalBindings = globalBindings.ToDictionary();

                var currentPrefs = await _workspaceManager.GetUserPreferences();
                var currentBindings = currentPrefs?.KeyboardShortcuts?.Select(_ =>
                    KeyValuePair.Create(_.Key, KeyCombination.FromKeyList(_.Value)));
                currentBindings = currentBindings ?? GlobalBindings;
                CurrentBindings = currentBindings.ToDictionary();

                // Only actions present in the defaults get a row, so stored bindings for actions
                // missing from the defaults are ignored.
                foreach (var actionBinding in DefaultBindings)
                {
                    var globalBinding = GetGlobalBinding(actionBinding.Key) ?? KeyCombination.None;
                    var currentBinding = GetCurrentBinding(actionBinding.Key) ?? KeyCombination.None;
                    // For Personal, Original is the global binding, the baseline the user's
                    // overrides are compared against. For Global and MultiSite it is the built-in
                    // default. An action absent from the chosen source shows KeyCombination.None.
                    var originalBinding = SelectedShortcutKeysProfile == ShortcutKeysProfile.Personal ? globalBinding : actionBinding.Value;
                    _shortcutBindings.Add(new ShortcutBindingsModel(actionBinding.Key, currentBinding, originalBinding));
                }

                ShortcutBindingsCollectionView.Refresh();
            }
            catch (Exception e)
            {
                Log.DebugException("Failed to update shortcut bindings.", e);
            }
            finally
            {
                IsUpdating = false;
            }
        }

        /// <summary>
        /// With the Global profile, the row being edited is the global binding itself, so user
        /// preferences are ignored; otherwise the user's binding is used, or null when the action
        /// is missing.
        /// </summary>
        private KeyCombination GetCurrentBinding(PhoenixAction action)
        {
            if (SelectedShortcutKeysProfile == ShortcutKeysProfile.Global)
            {
                return GetGlobalBinding(action);
            }
            if (CurrentBindings != null && CurrentBindings.TryGetValue(action, out KeyCombination currentBindingCombo))
            {
                return currentBindingCombo;
            }
            return null;
        }

        private KeyCombination GetGlobalBinding(PhoenixAction action)
        {
            if (GlobalBindings != null && GlobalBindings.TryGetValue(action, out KeyCombination globalBindingCombo))
            {
                return globalBindingCombo;
            }
            return null;
        }

        #endregion

        #region Shortcut Key Binding

        /// <summary>
        /// Rejects number keys that other features claim. Keys for which IsNumberKey is true are
        /// reserved with no modifier or with Alt alone. The top-row digits D0 to D9 are reserved
        /// with exactly Ctrl+Shift. Example: Ctrl+Shift+D3 is reserved, while Ctrl+Alt+Shift+D3
        /// passes this check because the modifier set must match exactly.
        /// </summary>
        private bool IsShortcutReserved(KeyCombination keyCombo)
        {
            ModifierKeys multiViewerModifiers = ModifierKeys.Control | ModifierKeys.Shift;

            var isNumbersZeroThroughNine = (keyCombo.Key >= Key.D0 && keyCombo.Key <= Key.D9);
            var isNumPadZeroThroughNine = (keyCombo.Key.IsNumberKey() && keyCombo.Modifiers == ModifierKeys.None);
            var isNumbersUsingMultiViewerModifiers = isNumbersZeroThroughNine && keyCombo.Modifiers == multiViewerModifiers;
            var isNumPadUsingMultiViewerModifiers = keyCombo.Key.IsNumberKey() && keyCombo.Modifiers == ModifierKeys.Alt;

            return isNumPadZeroThroughNine
                   || isNumbersUsingMultiViewerModifiers
                   || isNumPadUsingMultiViewerModifiers;
        }

        /// <summary>
        /// A combination is valid only if it exists, has a real key that is not itself a modifier,
        /// uses no Windows modifier and is not reserved. Example: pressing Shift alone gives a
        /// modifier key and is rejected. The error dialog is shown by default, so callers get
        /// feedback without handling it themselves.
        /// </summary>
        private bool IsShortcutValid(KeyCombination keyCombo, bool showErrorDialog = true)
        {
            var validCombination = keyCombo != null
                                   && keyCombo.Key != Key.None
                                   && !keyCombo.Key.IsModifierKey()
                                   && (keyCombo.Modifiers & ModifierKeys.Windows) == 0
                                   && !IsShortcutReserved(keyCombo);

            if (!validCombination && showErrorDialog)
            {
                ShowInvalidShortcutDialog(keyCombo);
            }

            return validCombination;
        }

        #endregion

        public void ExecuteSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            // The deselected row is handled first so that, when one event both removes and adds,
            // the newly added row ends up selected.
            if (e.RemovedItems.Count > 0 && e.RemovedItems[0] is ShortcutBindingsModel deselectedModel)
            {
                deselectedModel.IsShortcutKeyInputMode = false;
                SelectedShortcutBinding = null;
            }

            if (e.AddedItems.Count > 0 && e.AddedItems[0] is ShortcutBindingsModel selectedModel)
            {
                // Without edit rights the row does not enter key-input mode and no binding is
                // selected, so ExecuteShortcutBindingKeysCommand ignores any key presses.
                var canSelect = HasModifyPermission;
                selectedModel.IsShortcutKeyInputMode = canSelect;
                IsShortcutKeyInputMode = canSelect;
                SelectedShortcutBinding = canSelect ? selectedModel : null;
            }
        }

        public void ExecuteShortcutBindingKeysCommand(KeyCombination keyCombo)
        {
            var selectedItem = SelectedShortcutBinding;
            // The order of checks matters: IsShortcutValid shows its own error dialog, so it runs
            // only after permission and selection pass, and no dialog appears when nothing is
            // being edited.
            if (!HasModifyPermission || selectedItem == null || !IsShortcutValid(keyCombo))
            {
                return;
            }

            if (CheckForConflict(selectedItem, keyCombo, out var conflictingBindings))
            {
                // Taking a combination already used by a hidden, non-configurable action is
                // treated as invalid instead of offering to reassign it, because that action's row
                // cannot be edited afterwards.
                if (conflictingBindings.Any(b => !b.Id.IsActionConfigurable()))
                {
                    ShowInvalidShortcutDialog(keyCombo);
                    return;
                }

                var allowReassign = ShowReassignDialog(conflictingBindings);
                if (!allowReassign)
                {
                    return;
                }

                // Confirmed reassignment clears each conflicting row to None before the new
                // binding is stored, so no two rows in overlapping contexts share a combination.
                conflictingBindings.ForEach(c => c.CurrentBinding = KeyCombination.None);
            }

            // Input mode ends only once a binding is actually assigned; on any earlier return the
            // row keeps waiting for another key.
            selectedItem.IsShortcutKeyInputMode = false;

            selectedItem.CurrentBinding = keyCombo;
            UpdateIsDirty();
        }

        private bool CheckForConflict(ShortcutBindingsModel selectedShortcutBinding, KeyCombination keyCombo, out List<ShortcutBindingsModel> conflictingBindings)
        {
            // Pressing the combination the row already has is not a conflict, which also keeps the
            // row from matching itself in the search below.
            if (selectedShortcutBinding.CurrentBinding.Equals(keyCombo))
            {
                conflictingBindings = null;
                return false;
            }

            conflictingBindings = new List<ShortcutBindingsModel>();
            PhoenixActionContext context = selectedShortcutBinding.Id.GetContext();
            // Unbound rows can never conflict. For an action whose context is not All, only rows
            // whose context overlaps it are compared. Example: two actions in separate,
            // non-overlapping contexts may share Ctrl+K, but an action with context All is
            // compared against every bound row.
            var remainingBindings = _shortcutBindings.Where(b => !b.CurrentBinding.Equals(KeyCombination.None));

            if (context != PhoenixActionContext.All)
            {
                remainingBindings = remainingBindings.Where(b => b.Id.GetContext().Overlaps(context));
            }

            foreach (ShortcutBindingsModel model in remainingBindings)
            {
                if (model.CurrentBinding.Equals(keyCombo))
                {
                    conflictingBindings.Add(model);
                }
            }

            return conflictingBindings.Any();
        }

        public async Task ExecuteSaveSettingsCommand()
        {
            // Every profile other than Global, including MultiSite, is saved as personal
            // preferences.
            if (SelectedShortcutKeysProfile == ShortcutKeysProfile.Global)
            {
                await SaveGlobalShortcuts();
            }
            else
            {
                await SavePersonalShortcuts();
            }
            // Recomputed from the models after the save; on success each model's OriginalBinding
            // now equals its CurrentBinding, while a failed save leaves the originals as they
            // were.
            UpdateIsDirty();
        }

        public void ExecuteCancelCommand()
        {
            // Each row goes back to the binding it had when loaded or last saved; nothing is
            // written to storage.
            foreach (ShortcutBindingsModel model in _shortcutBindings)
            {
                model.RestoreToOriginal();
            }

            UpdateIsDirty();
        }

        public void ExecuteRestoreDefaultsCommand()
        {
            // The confirmation names what the bindings will return to: the global profile when
            // editing Personal, the built-in defaults otherwise.
            string profileText = SelectedShortcutKeysProfile == ShortcutKeysProfile.Personal
                                 ? PhoenixStrings.GlobalProfileText
                                 : PhoenixStrings.VxDefaultProfileText;

            var confirmationViewModel = new ConfirmationDialogViewModel(
                PhoenixStrings.RestoreShortcutDefaultsTitle,
                string.Format(PhoenixStrings.RestoreShortcutDefaultsText, profileText),
                new DialogButtonModel(
                    PhoenixStrings.RestoreShortcutDefaultsButtonText,
                    new StrongActionRelayCommand(() => RestoreDefaults())),
                new DialogButtonCancel(PhoenixStrings.CancelButton));

            _globalWindowManager.ShowConfirmationDialog(confirmationViewModel);
        }

        public void ExecuteUnsavedChangesCommand()
        {
            var confirmationViewModel = new ConfirmationDialogViewModel(
                PhoenixStrings.UnsavedShortcutsDialogTitle,
                PhoenixStrings.UnsavedShortcutsDialogText,
                new DialogButtonModel(PhoenixStrings.OkButton));

            _globalWindowManager.ShowConfirmationDialog(confirmationViewModel);
        }

        private void UpdateIsDirty()
        {
            // The page is dirty while any single row is dirty.
            IsDirty = _shortcutBindings.Any(b => b.IsDirty);
        }

        private void RestoreDefaults()
        {
            _shortcutBindings.ForEach(b => b.RestoreToDefault());
            UpdateIsDirty();
        }

        /// <summary>
        /// Saves the shortcut preferences to the backend.
        /// </summary>
        private async Task SaveGlobalShortcuts()
        {
            // Writing global shortcuts requires the manage-views permission; without it the method
            // returns quietly, with no dialog.
            if (!HasModifyPermission) { return; }

            IsSaveInProgress = true;
            try
            {
                var globalPrefs = await _workspaceManager.GetGlobalPreferences();
                // If the preferences object cannot be loaded, nothing is written and the rows keep
                // their original bindings.
                if (globalPrefs != null)
                {
                    var prefBindings = globalPrefs.KeyboardShortcuts;
                    if (prefBindings == null)
                    {
                        prefBindings = new ConcurrentDictionary<PhoenixAction, List<string>>();
                        globalPrefs.KeyboardShortcuts = prefBindings;
                    }
                    else
                    {
                        // The stored map is emptied in place instead of replaced, so actions
                        // without a row in this page are dropped from it as well.
                        prefBindings.Clear();
                    }

                    foreach (ShortcutBindingsModel model in _shortcutBindings)
                    {
                        // Unbound rows are written too, so an action cleared to None is stored
                        // explicitly and does not fall back to another binding on the next load.
                        var keyList = model.CurrentBinding.ToKeyList();
                        prefBindings.TryAdd(model.Id, keyList);
                    }

                    await _workspaceManager.SaveGlobalPreferences(globalPrefs);

                    // Originals are advanced only after the save call returns; if it throws, the
                    // catch below logs the error and the page stays dirty so the user can retry.
                    _shortcutBindings.ForEach(m => m.OriginalBinding = m.CurrentBinding);
                }
            }
            catch (Exception e)
            {
                Log.DebugException("Failed to save global shortcut key preferences.", e);
            }
            finally
            {
                IsSaveInProgress = false;
            }
        }

        /// <summary>
        /// Saves the personal VxClientDataObject.SerPhxUserPreferences to the backend.
        /// </summary>
        private async Task SavePersonalShortcuts()
        {
            // Unlike the global save, no permission check runs here because HasModifyPermission is
            // always true for non-Global profiles.
            IsSaveInProgress = true;
            try
            {
                var userPrefs = await _workspaceManager.GetUserPreferences();
                if (userPrefs != null)
                {
                    var prefBindings = userPrefs.KeyboardShortcuts;
                    if (prefBindings == null)
                    {
                        prefBindings = new ConcurrentDictionary<PhoenixAction, List<string>>();
                        userPrefs.KeyboardShortcuts = prefBindings;
                    }
                    else
                    {
                        prefBindings.Clear();
                    }

                    var isEqualToDefaults = true;
                    foreach (ShortcutBindingsModel model in _shortcutBindings)
                    {
                        var keyList = model.CurrentBinding.ToKeyList();
                        prefBindings.TryAdd(model.Id, keyList);
                        // Stays true only if every row equals its default; a single different row
                        // keeps the full map.
                        isEqualToDefaults &= model.IsEqualToDefault;
                    }

                    // MSA Mode should always have user shortcut overrides
                    if (isEqualToDefaults && !UseMultipleSites)
                    {
                        // Clearing the map makes UpdateBindings fall back to the global bindings
                        // for this user on the next load, instead of freezing a copy that matches
                        // today's defaults.
                        userPrefs.KeyboardShortcuts = null;
                    }

                    // The user preferences are saved through the client data object, not through a
                    // dedicated preferences call like the global path.
                    await _workspaceManager.SaveClientDataObject();

                    _shortcutBindings.ForEach(m => m.OriginalBinding = m.CurrentBinding);
                }
            }
            catch (Exception e)
            {
                Log.DebugException("Failed to save personal shortcut key preferences.", e);
            }
            finally
            {
                IsSaveInProgress = false;
            }
        }

        /// <summary>
        /// Called by the ICollectionViewSource to filter items from the collection.
        /// Should perform data filtering only, not view filtering, such as SelectedItem focus/IsReadOnly state.
        /// </summary>
        /// <param name="obj">The object to filter from the collection.</param>
        /// <returns>true if the object should be included in the view; otherwise false.</returns>
        private bool ShortcutBindingsFilter(object obj)
        {
            // Non-configurable actions are hidden even when no filter is active, so conflicts with
            // them can only be reported through the invalid-shortcut dialog.
            if (!(obj is ShortcutBindingsModel model))
            {
                return false;
            }

            // only display actions that are configurable
            if (!model.Id.IsActionConfigurable())
            {
                return false;
            }

            if (FilterEnabled == false) { return true; }

            string filterText = FilterText;

            // Empty or null text matches everything; otherwise the regex is tried first against
            // the localized action name and the row's string form, and a plain case-insensitive
            // substring test is the fallback.
            var match = filterText.IsNullOrEmpty();
            if (!match)
            {
                var actionName = (string)_enumConverter.Convert(model.Id, typeof(string), null, CultureInfo.CurrentCulture) ?? "";
                Regex regExp = RegExp;
                if (regExp != null)
                {
                    try
                    {
                        // Errors thrown while matching are swallowed so one failing pattern cannot
                        // break the view; the substring test below still runs.
                        match = regExp.IsMatch(actionName) || regExp.IsMatch(model.ToString());
                    }
                    catch (Exception)
                    {
                        // just ignore
                    }
                }

                if (!match)
                {
                    // Example: the text "(" does not parse as a regex, so RegExp is null and rows
                    // whose name contains "(" still match here.
                    match = actionName.ToLowerInvariant().Contains(filterText.ToLowerInvariant()) || model.ToString().ToLowerInvariant().Contains(filterText.ToLowerInvariant());
                }
            }

            return match;
        }

        private void FilterCollection(string filterText)
        {
            // Computed before FilterEnabled changes, so the view refreshes when the filter was on
            // (including when it is being cleared) or is turning on, and skips the refresh when
            // empty text is set on an already-off filter.
            bool updateView = (FilterEnabled == true || !filterText.IsNullOrEmpty());

            try
            {
                // A null or malformed pattern throws here, and the catch leaves RegExp null so
                // only substring matching applies.
                RegExp = new Regex(filterText, RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                RegExp = null;  // text is not a valid regexp;
            }

            FilterEnabled = !filterText.IsNullOrEmpty();

            if (updateView == true)
            {
                ShortcutBindingsCollectionView.Refresh();
            }
        }

        /// <summary>
        /// Prompts the user to allow the existing Shortcut Bindings to be overwritten.
        /// </summary>
        /// <param name="conflictingBindings">The shortcuts overwritten that the user can confirm to reassign</param>
        /// <returns><see langword="true"/> if the user wants to overwrite their existing binding, <see langword="false"/> otherwise.</returns>
        private bool ShowReassignDialog(List<ShortcutBindingsModel> conflictingBindings)
        {
            var builder = new System.Text.StringBuilder();
            builder.AppendLine(PhoenixStrings.ReassignShortcutMessage);
            // Each conflicting action is listed by its localized description inside bold markup
            // for the dialog text.
            conflictingBindings.ForEach(c => builder.AppendLine(string.Format("<bold>{0}</bold>", c.Id.GetLocalizedDescription())));
            builder.AppendLine("");
            builder.AppendLine(PhoenixStrings.ReassignShortcutConclusion);

            var confirmationDialog = new ConfirmationDialogViewModel(
                PhoenixStrings.ReassignShortcut,
                builder.ToString(),
                new DialogButtonModel(PhoenixStrings.CancelButton, isCancelButton: true, isDefaultButton: true), //intentional inversion
                new DialogButtonModel(PhoenixStrings.ReassignButtonLabel));

            // A null dialog result counts as declining, so closing the dialog without choosing
            // keeps the existing bindings.
            return _globalWindowManager.ShowConfirmationDialog(confirmationDialog) ?? false;
        }

        /// <summary>
        /// Shows a message dialog box to the user telling them the shortcut they've selected is invalid
        /// </summary>
        /// <param name="keyCombo">The invalid combonation of keys selected</param>
        private void ShowInvalidShortcutDialog(KeyCombination keyCombo)
        {
            // Called with the rejected combination, which for the null case in IsShortcutValid is
            // null.
            var shortcut = ShortcutBindingsModel.ToDisplayString(keyCombo);
            var formattedErrorMessage = string.Format(PhoenixStrings.InvalidShortcutEnteredText, Environment.NewLine + shortcut);
            var viewModel = new ErrorDialogViewModel(PhoenixStrings.InvalidShortcutEnteredTitle, formattedErrorMessage, null, 350);
            _globalWindowManager.ShowErrorDialog(viewModel);
        }

        private void ExecuteClearFilterCommand()
        {
            // Going through the property runs FilterCollection, which turns the filter off and
            // refreshes the view.
            FilterText = null;
        }
    }
}
