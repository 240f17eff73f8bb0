/*
 * View model for the save/edit tab dialog. It is built either from an open TabViewModel (SaveAs
 * mode) or from a bare tab definition (Edit mode, read-only without save permission), and
 * SetPredefinedValues fills the name, shortcut list and checkboxes during construction. Each
 * change to the name, shortcut index or global/collab flags reruns ValidateUI, which only sets
 * warning flags for the view. TabSaveAsCommand checks the name, saves through the workspace
 * manager along one of two paths chosen by mode, then closes the dialog; CancelCommand cancels the
 * pending save and closes. Both commands share IsProcessing to block reentry.
 */
namespace Dranetia.Phoenix.UI.Tab
{
   using System;
   using System.Collections.ObjectModel;
   using System.Linq;
   using System.Threading.Tasks;

   using GalaSoft.MvvmLight.Command;

   using Dranetia.Phoenix.Common.Commands;
   using Dranetia.Phoenix.Common.Interfaces;
   using Dranetia.Phoenix.Common.Logging;
   using Dranetia.Phoenix.Shared.Util;
   using Dranetia.Phoenix.UI.Tab.CollabTab;
   using Dranetia.Phoenix.UI.Tab.TabMode;
   using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;
   using Dranetia.Phoenix.UI.Util;
   using Dranetia.Phoenix.UI.Util.Keyboard;
   using Dranetia.Phoenix.UI.ViewModel;
   using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
   using Dranetia.Phoenix.Common.Extensions;


   public class TabSaveAsWindowViewModel : SeViewModelBase
   {
      #region Fields
      private readonly IWorkspaceManager _workspaceManager;

      private readonly IKeyboardShortcutManager _keyboardShortcutManager;

      private readonly IGlobalWindowManager _globalWindowManager;

      /// <summary>
      /// Set only by the SaveAs constructor and null in Edit mode; the SaveAs save path is the one
      /// that depends on it.
      /// </summary>
      private readonly TabViewModel _tabViewModel;

      private readonly ISecurityManager _securityManager;

      private readonly ICollabTabManager _collabTabManager;

      private bool _saveAsCollabTab;

      private ITabDefinitionModel _tabDefinition;

      /// <summary>
      /// Fixed by the public constructor used; it picks the save path and decides how validation
      /// treats the tab's own name and shortcut.
      /// </summary>
      private readonly TabSaveAsWindowMode _mode;
      #endregion

      #region Constructor
      /// <summary>
      /// Shared setup for both public constructors; tabDefinition is dereferenced here, so it must
      /// not be null.
      /// </summary>
      private TabSaveAsWindowViewModel(ITabDefinitionModel tabDefinition
                                      , IKeyboardShortcutManager keyboardShortcutManager
                                      , IWorkspaceManager workspaceManager
                                      , IGlobalWindowManager globalWindowManager
                                      , ISecurityManager securityManager
                                      , ICollabTabManager collabTabManager
                                      , TabSaveAsWindowMode mode)
      {
         TabDefinition = tabDefinition;
         _mode = mode;
         // The shortcut picker is shown only for Cameras tabs.
         IsShortcutVisible = TabDefinition.TabType == Serenity.Interfaces.Custom.TabType.Cameras;
         ChangingModeTo = null;

         _keyboardShortcutManager = keyboardShortcutManager;
         _workspaceManager = workspaceManager;
         _globalWindowManager = globalWindowManager;
         _securityManager = securityManager;
         _collabTabManager = collabTabManager;

         TabSaveAsCommand = new AsyncDelegateCommand<ICloseable>(ExecuteTabSaveAsCommand, CanExecuteTabSaveAsCommand);
         CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand, CanExecuteCancelCommand);

         // Runs last because assigning Name and the flags triggers ValidateUI, which needs the
         // managers assigned above.
         SetPredefinedValues();
      }

      public TabSaveAsWindowViewModel(TabViewModel tabViewModel
                                      , IKeyboardShortcutManager keyboardShortcutManager
                                      , IWorkspaceManager workspaceManager
                                      , IGlobalWindowManager globalWindowManager
                                      , ISecurityManager securityManager
                                      , ICollabTabManager collabTabManager)
         : this(tabViewModel.TabDefinition
                , keyboardShortcutManager
                , workspaceManager
                , globalWindowManager
                , securityManager
                , collabTabManager
                , TabSaveAsWindowMode.SaveAs)
      {
         // Assigned after the chained constructor has finished, so _tabViewModel is still null
         // while SetPredefinedValues runs.
         _tabViewModel = tabViewModel;
         IsReadOnly = false;
      }

      public TabSaveAsWindowViewModel(ITabDefinitionModel tabDefinition
                                      , IKeyboardShortcutManager keyboardShortcutManager
                                      , IWorkspaceManager workspaceManager
                                      , IGlobalWindowManager globalWindowManager
                                      , ISecurityManager securityManager
                                      , ICollabTabManager collabTabManager)
         : this(tabDefinition
                , keyboardShortcutManager
                , workspaceManager
                , globalWindowManager
                , securityManager
                , collabTabManager
                , TabSaveAsWindowMode.Edit)
      {
         // Without save permission both CanExecute and Execute of the save command refuse.
         IsReadOnly = !tabDefinition.HasSaveTabPermission;
      }
      #endregion

      #region Properties
      public bool IsShortcutVisible
      {
         get { return _isShortcutVisible; }
         set { Set(ref _isShortcutVisible, value); }
      }

      public string Name
      {
         get { return _name; }
         set
         {
            if (_name != value)
            {
               // Leading whitespace is dropped on every set and trailing whitespace kept, e.g. "
               // Lobby " is stored as "Lobby "; a whitespace-only entry becomes empty and shows
               // the empty-name error.
               _name = value.TrimStart();
               NotifyPropertyChanged();
               ValidateUI();
            }
         }
      }

      public bool ShowDuplicateTabNameWarning
      {
         get { return _showDuplicateTabNameWarning; }
         set { Set(ref _showDuplicateTabNameWarning, value); }
      }

      public bool ShowEmptyNameError
      {
         get { return _showEmptyNameError; }
         set { Set(ref _showEmptyNameError, value); }
      }

      public bool ShowOverwriteShortcutWarning
      {
         get { return _showOverwriteShortcutWarning; }
         set { Set(ref _showOverwriteShortcutWarning, value); }
      }

      public bool ShowNoAvailableShortcutsWarning
      {
         get { return _showNoAvailableShortcutsWarning; }
         set { Set(ref _showNoAvailableShortcutsWarning, value); }
      }

      public bool IsProcessing
      {
         get { return _isProcessing; }
         set { Set(ref _isProcessing, value); }
      }

      public bool IsReadOnly
      {
         get { return _isReadOnly; }
         set { Set(ref _isReadOnly, value); }
      }

      public TabSaveAsWindowMode Mode
      {
         get { return _mode; }
      }

      public bool IsGlobalTabCheckBoxVisible
      {
         get { return _isGlobalTabCheckBoxVisible; }
         set { Set(ref _isGlobalTabCheckBoxVisible, value); }
      }

      public bool SaveAsGlobalTab
      {
         get { return _saveAsGlobalTab; }
         set
         {
            // Collab implies global, so clearing this flag also clears SaveAsCollabTab; both
            // properties are notified on every set, even when the value is unchanged.
            _saveAsGlobalTab = value;

            if (!_saveAsGlobalTab)
            {
               SaveAsCollabTab = false;
            }

            ValidateUI();

            NotifyPropertyChanged();
            NotifyPropertyChanged(() => SaveAsCollabTab);
         }
      }

      public bool SaveAsCollabTab
      {
         get { return _saveAsCollabTab; }
         set
         {
            // Setting collab forces global true, and that setter leaves collab alone when given
            // true, so the pair does not recurse. Example: global false, collab set true gives
            // global true and collab true; setting global false afterwards makes collab false.
            _saveAsCollabTab = value;
            if (_saveAsCollabTab)
            {
               SaveAsGlobalTab = true;
            }

            ValidateUI();

            NotifyPropertyChanged();
            NotifyPropertyChanged(() => SaveAsGlobalTab);
         }
      }

      public bool IsCollabTabCheckBoxVisible
      {
         get { return _isCollabTabCheckBoxVisible; }
         set
         {
            _isCollabTabCheckBoxVisible = value;
            NotifyPropertyChanged();
         }
      }

      public bool HasManageViewsPermission
      {
         get
         {
            // False when the security manager has no SerSystem.
            return _securityManager.SerSystem?.HasManageViewsPermission ?? false;
         }
      }

      public ObservableCollection<string> Shortcuts
      {
         get { return _shortcuts; }
         set { Set(ref _shortcuts, value); }
      }

      public int SelectedShortcutIndex
      {
         get { return _selectedShortcutIndex; }
         set
         {
            if (Set(ref _selectedShortcutIndex, value))
            {
               ValidateUI();
            }
         }
      }

      /// <summary>
      /// Maps the combo index to a shortcut string; index 0 is the placeholder added by
      /// SetPredefinedValues and, like any negative index, yields null (no shortcut).
      /// </summary>
      private string SelectedShortcut
      {
         get
         {
            if (SelectedShortcutIndex <= 0)
            {
               return null;
            }

            return Shortcuts.Get(SelectedShortcutIndex);
         }
      }

      public ITabDefinitionModel TabDefinition
      {
         get { return _tabDefinition; }
         private set { Set(ref _tabDefinition, value); }
      }
      #endregion

      #region Commands
      public AsyncDelegateCommand<ICloseable> TabSaveAsCommand { get; private set; }

      public RelayCommand<ICloseable> CancelCommand { get; private set; }
      #endregion

      #region methods
      /// <summary>
      /// Mode type the tab is switching to; null right after construction. SaveViaTabWindow keeps a
      /// sequence mode unless this is set, and SetPredefinedValues forces collab settings when it
      /// is CollabTabModeModel.
      /// </summary>
      public Type ChangingModeTo { get; internal set; }

      /// <summary>
      /// Refreshes the warning flags from the current input. It does not block saving by itself,
      /// since neither CanExecuteTabSaveAsCommand nor ValidateOnSave reads these warnings. Any
      /// exception is logged at debug level and swallowed, leaving the flags as last set.
      /// </summary>
      private void ValidateUI()
      {
         try
         {
            string name = string.Empty;
            if (!string.IsNullOrEmpty(Name))
            {
               name = Name.Trim();
            }

            ShowEmptyNameError = string.IsNullOrEmpty(name);
            // Checks every tab known to the workspace manager, using the trimmed name.
            ShowDuplicateTabNameWarning = _workspaceManager.TabDefinitions.Any(t => IsTabNameDuplicate(t, name));

            // Only index 0 clears the overwrite warning here; other indexes update it below when a
            // check runs.
            if (SelectedShortcutIndex == 0)
            {
               // reset warning
               ShowOverwriteShortcutWarning = false;
            }

            string firstAvailableShortcut = GetFirstAvailableShortcut();
            // Warns only when no shortcut is selected and GetFirstAvailableShortcut finds none.
            ShowNoAvailableShortcutsWarning = SelectedShortcutIndex <= 0 &&
                                              string.IsNullOrEmpty(firstAvailableShortcut);

            if (SelectedShortcut.HasValue())
            {
               bool shouldCheck = true;
               if (_mode == TabSaveAsWindowMode.Edit)
               {
                  // Check the case where user is simply re-saving a tab
                  // without making changes to shortcut, tab==shortcut.
                  // no need to warn.
                  if (string.Equals(SelectedShortcut, TabDefinition.KeyboardShortcut))
                  {
                     shouldCheck = false;
                  }

               }

               if (shouldCheck)
               {
                  bool isShortcutFound;
                  // SaveAs passes Guid.Empty and the current user's UPN as the tab ID and owner;
                  // Edit passes the edited tab's ID and owner. SaveAsGlobalTab decides between
                  // global and personal scope.
                  if ((Mode == TabSaveAsWindowMode.SaveAs))
                  {
                     isShortcutFound = _workspaceManager.IsKeyboardShortcutInUse(SelectedShortcut, SaveAsGlobalTab, Guid.Empty, _workspaceManager.CurrentUser.UPN, KeyboardShortcutSearchOptions.TabsOnly);
                  }
                  else
                  {
                     isShortcutFound = _workspaceManager.IsKeyboardShortcutInUse(SelectedShortcut, SaveAsGlobalTab, TabDefinition.TabID, TabDefinition.Owner, KeyboardShortcutSearchOptions.TabsOnly);
                  }

                  ShowOverwriteShortcutWarning = isShortcutFound;
               }
            }
         }
         catch (Exception ex)
         {
            Log.DebugException("Error validating save tab input", ex);
         }
      }

      /// <summary>
      /// Matches tabs whose name equals the given one ignoring case, e.g. "lobby" against "Lobby".
      /// In Edit mode the tab being edited, matched by reference or TabID, is not counted as a
      /// duplicate of itself.
      /// </summary>
      private bool IsTabNameDuplicate(TabDefinitionModel tabToCompare, string name)
      {
         if (tabToCompare.Name.HasValue() && string.Equals(tabToCompare.Name, name, StringComparison.OrdinalIgnoreCase))
         {
            if (_mode == TabSaveAsWindowMode.Edit)
            {
               // Check special case where we are simply editing a name for an existing tab
               // then we should not flag that this is a unique name
               if (tabToCompare == TabDefinition || Equals(tabToCompare.TabID, TabDefinition.TabID))
               {
                  return false;
               }
            }

            return true;
         }
         return false;
      }

      /// <summary>
      /// In Edit mode a tab that already has a shortcut counts that shortcut as available.
      /// Otherwise returns the first entry that differs from the head placeholder and that the
      /// keyboard shortcut manager reports as unused, or an empty string when there is none or the
      /// list is null.
      /// </summary>
      private string GetFirstAvailableShortcut()
      {
         if (_mode == TabSaveAsWindowMode.Edit && TabDefinition.KeyboardShortcut.HasValue())
         {
            return TabDefinition.KeyboardShortcut;
         }

         return Shortcuts?.FirstOrDefault(s => s != Shortcuts.First() && !_keyboardShortcutManager.IsUsed(s))
                   ?? string.Empty;
      }

      /// <summary>
      /// Save is enabled only when editable, idle and the name has a value; duplicate names and
      /// shortcut conflicts do not disable it.
      /// </summary>
      private bool CanExecuteTabSaveAsCommand(ICloseable closable)
      {
         return !IsReadOnly && !IsProcessing &&
                Name.HasValue();
      }

      /// <summary>
      /// Repeats the CanExecute checks, so a call made while busy or read-only does nothing. If the
      /// save throws, the error is logged and the dialog stays open; IsProcessing is cleared in
      /// finally either way.
      /// </summary>
      private async Task ExecuteTabSaveAsCommand(ICloseable closable)
      {
         if (IsProcessing || IsReadOnly)
         {
            return;
         }

         IsProcessing = true;

         try
         {
            if (ValidateOnSave())
            {
               if (Mode == TabSaveAsWindowMode.SaveAs)
               {
                  await SaveViaTabWindow(TabDefinition);
               }
               else
               {
                  await SaveViaMissionControl(TabDefinition);
               }

               // Closes through the supplied ICloseable; without one it asks the global window
               // manager to close open TabSaveAsWindow instances.
               if (closable != null)
               {
                  closable.Close();
               }
               else
               {
                  await CloseSaveAsWindow();
               }
            }
         }
         catch (Exception ex)
         {
            Log.DebugException(ex);
         }
         finally
         {
            IsProcessing = false;
         }
      }

      /// <summary>
      /// Edit-mode save. The dialog values are written onto the definition itself before any await,
      /// so the definition object is already changed even if a later step fails.
      /// </summary>
      private async Task SaveViaMissionControl(ITabDefinitionModel tabDefinition)
      {
         tabDefinition.Name = Name;
         tabDefinition.IsCollaborative = SaveAsCollabTab;
         tabDefinition.SaveAsGlobalTab = SaveAsGlobalTab;
         tabDefinition.KeyboardShortcut = SelectedShortcut;

         // setting tab mode of provided tab definition
         Type tabMode = tabDefinition.IsCollaborative ? typeof(CollabTabModeModel) : typeof(NormalTabModeModel);
         // A tab in sequence mode passes null instead of a mode type.
         if (tabDefinition.TabMode is SequenceTabModeModel)
         {
            tabMode = null;
         }

         // Awaited so the mode change completes before the tab is serialized and saved below.
         await tabDefinition.SetTabModeAsync(tabMode);

         // _tabViewModel is only set in SaveAs mode, so it is null on this path.
         tabDefinition.PrepareForSerialization(_tabViewModel);
         // If the chosen shortcut is held by another tab, an overwrite request with the tab's
         // owner, typed global or personal, is sent before the save.
         if (SelectedShortcut.HasValue() && _workspaceManager.IsKeyboardShortcutInUse(
                tabDefinition.KeyboardShortcut,
                tabDefinition.SaveAsGlobalTab,
                tabDefinition.TabID,
                tabDefinition.Owner,
                KeyboardShortcutSearchOptions.TabsOnly))
         {
            OverwritePresetShortcutRequest request = new OverwritePresetShortcutRequest();
            request.Shortcut = tabDefinition.KeyboardShortcut;
            request.Type = tabDefinition.SaveAsGlobalTab ? PresetShortcutType.GlobalShortcut : PresetShortcutType.PersonalShortcut;
            request.Owner = tabDefinition.Owner;
            await _workspaceManager.OverwriteTabShortcuts(new System.Collections.Generic.List<OverwritePresetShortcutRequest>() { request }, false, tabDefinition);
         }

         await _workspaceManager.SaveTabsAsync(new System.Collections.Generic.List<ITabDefinitionModel>() { tabDefinition });

         // The collab manager is notified only after the save has completed.
         _collabTabManager.NotifyTabChanged(tabDefinition);
      }

      /// <summary>
      /// SaveAs save. Mode precedence is collab, then Videos to investigation, then TrafficChannels
      /// to TrafficXpert, else normal; e.g. a Videos tab saved with collab checked gets
      /// CollabTabModeModel.
      /// </summary>
      private async Task SaveViaTabWindow(ITabDefinitionModel tabDefinition)
      {
         Log.DebugFormat("ExecuteTabSaveAsCommand({0})", _tabViewModel.DisplayName);

         tabDefinition.IsCollaborative = SaveAsCollabTab;
         TabDefinition.SaveAsGlobalTab = SaveAsGlobalTab;

         Type tabMode = null;
         if (SaveAsCollabTab)
         {
            tabMode = typeof(CollabTabModeModel);
         }
         else if (tabDefinition.TabType == Serenity.Interfaces.Custom.TabType.Videos)
         {
            tabMode = typeof(InvestigationTabModeModel);
         }
         else if (tabDefinition.TabType == Serenity.Interfaces.Custom.TabType.TrafficChannels)
         {
            // when saving traffic tab choose these mode options.
            tabMode = typeof(TrafficXpertTabModeModel);
         }
         else
         {
            tabMode = typeof(NormalTabModeModel);
         }

         // A tab in sequence mode keeps that mode (null is passed) unless a change is pending in
         // ChangingModeTo.
         if (tabDefinition.TabMode is SequenceTabModeModel && ChangingModeTo == null)
         {
            tabMode = null;
         }

         await tabDefinition.SetTabModeAsync(tabMode);

         // The name, shortcut and flags are passed as arguments here instead of being written onto
         // the definition.
         await _workspaceManager.SaveTabAsync(_tabViewModel, Name, null, SelectedShortcut, SaveAsGlobalTab, SaveAsCollabTab);
         // Ends the tab's pending save once the save call has returned.
         _tabViewModel?.CancelTabSave();
         IsGlobalTabCheckBoxVisible = false;
      }

      private bool CanExecuteCancelCommand(ICloseable closable)
      {
         return !IsProcessing;
      }

      /// <summary>
      /// Shares the IsProcessing guard with the save command. It cancels the pending tab save,
      /// which is skipped in Edit mode where there is no tab view model, then closes the same way
      /// the save path does.
      /// </summary>
      private async void ExecuteCancelCommand(ICloseable closable)
      {
         if (IsProcessing)
         {
            return;
         }

         IsProcessing = true;

         try
         {
            _tabViewModel?.CancelTabSave();
            if (closable != null)
            {
               closable.Close();
            }
            else
            {
               await CloseSaveAsWindow();
            }
         }
         finally
         {
            IsProcessing = false;
         }
      }

      #region Support Methods
      #region Validation
      /// <summary>
      /// A null TabDefinition fails validation but still falls through to the name check. A name
      /// that is empty after trimming, e.g. "   ", sets ShowEmptyNameError and fails.
      /// </summary>
      private bool ValidateOnSave()
      {
         bool validationPassed = true;
         ShowEmptyNameError = false;

         // Check that we have a workspace
         if (TabDefinition == null)
         {
            Log.Debug("ExecuteTabSaveAs() validation error. TabDefinition cannot be empty.");
            validationPassed = false;
         }

         string name = string.Empty;
         if (!string.IsNullOrEmpty(Name))
         {
            name = Name.Trim();
         }

         if (string.IsNullOrEmpty(name))
         {
            ShowEmptyNameError = true;
            validationPassed = false;
            return validationPassed;
         }

         return validationPassed;
      }
      #endregion

      private async Task CloseSaveAsWindow()
      {
         await _globalWindowManager.CloseOpenedWindows<TabSaveAsWindow>(true);
      }

      /// <summary>
      /// Shortcuts is assigned before Name so that the ValidateUI run triggered by the Name setter
      /// sees the list.
      /// </summary>
      private void SetPredefinedValues()
      {
         if (TabDefinition == null)
         {
            return;
         }

         // Setup shortcut
         ObservableCollection<string> shortcuts =
               _keyboardShortcutManager.GetKeyboardShortcutsForTabsAndWorkspaces().ToObservableCollection();
         // The placeholder sits at index 0, so SelectedShortcutIndex 0 means no shortcut.
         shortcuts.AddHead(Common.Resources.PhoenixStrings.ShortcutComboBoxDefaultText);
         Shortcuts = shortcuts;

         if (Mode == TabSaveAsWindowMode.SaveAs)
         {
            string defaultName = TabDefinition.TabType == Serenity.Interfaces.Custom.TabType.Videos ? Common.Resources.PhoenixStrings.SavedInvestigationName : Common.Resources.PhoenixStrings.SavedTabName;
            // An existing tab (non-empty TabID) gets the CopyOf format applied to its current name
            // instead of the type default.
            if (TabDefinition.TabID != Guid.Empty)
            {
               defaultName = string.Format(Common.Resources.PhoenixStrings.CopyOf, TabDefinition.Name);
            }

            Name = defaultName;

            SelectedShortcutIndex = 0;
         }
         else
         {
            Name = TabDefinition.Name;

            // IndexOf returns -1 when the tab's shortcut is not in the list, e.g. when it has
            // none; that falls back to 0, meaning no shortcut.
            int selection = Shortcuts.IndexOf(TabDefinition.KeyboardShortcut);
            if (selection < 0)
            {
               selection = 0;
            }

            SelectedShortcutIndex = selection;
            // Global is set before collab, and a true collab value then forces global true
            // regardless.
            SaveAsGlobalTab = TabDefinition.SaveAsGlobalTab;
            SaveAsCollabTab = TabDefinition.IsCollaborative;

            //Enable 'Save As Collab tab' only for the Tab added in "Edit Tab" mode. For the Tabs launched using
            //'Collaborative View' option in the Dashboard DO NOT allow to modify the 'Save As Collab tab' setting
            IsCollabTabCheckBoxVisible = true;
         }

         // These overrides run after the mode-specific setup, so they take precedence over it.
         if (TabDefinition.TabType == Serenity.Interfaces.Custom.TabType.Videos)
         {
            //investigations cannot be shared. disable that option
            IsGlobalTabCheckBoxVisible = false;
            IsCollabTabCheckBoxVisible = false;
         }
         else if (ChangingModeTo == typeof(CollabTabModeModel))
         {
            IsCollabTabCheckBoxVisible = false;
            SaveAsGlobalTab = true;
            SaveAsCollabTab = true;
         }

         // Runs last, so for Cameras tabs the manage-views permission alone makes the global
         // checkbox visible.
         if (HasManageViewsPermission && TabDefinition.TabType == Serenity.Interfaces.Custom.TabType.Cameras)
         {
            IsGlobalTabCheckBoxVisible = true;
         }
      }
      #endregion

      #endregion

      #region fields
      /// <summary>
      /// Busy flag shared by both commands; each returns early while it is set.
      /// </summary>
      private bool _isProcessing;

      private bool _isReadOnly;

      private bool _isShortcutVisible;

      private string _name;

      private bool _showDuplicateTabNameWarning;

      private bool _showEmptyNameError;

      private bool _showOverwriteShortcutWarning;

      private bool _showNoAvailableShortcutsWarning;

      private bool _isGlobalTabCheckBoxVisible;

      private bool _saveAsGlobalTab;

      private bool _isCollabTabCheckBoxVisible;

      private ObservableCollection<string> _shortcuts;

      private int _selectedShortcutIndex;
      #endregion
   }
}
