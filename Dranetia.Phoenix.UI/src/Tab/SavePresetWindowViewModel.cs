/*
 * Backs the dialog that saves the current tab either as a tab or as a workspace, with a name, an
 * optional keyboard shortcut and global or collaborative flags. The constructor fills in defaults,
 * and after that each input setter re-runs ValidateUI, which only shows warnings. Saving a
 * workspace sends a NewWorkspaceSavingMessage, while saving a tab awaits the workspace manager
 * directly. In both cases the dialog then waits for a TabSavedMessage or NewWorkspaceSavedMessage,
 * shows a confirmation and closes itself when a timer fires. Cleanup stops the timer and
 * unregisters from the messenger.
 */
namespace Dranetia.Phoenix.UI.Tab
{
  using System;
  using Dranetia.Phoenix.Interfaces.User;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Threading.Tasks;

  using Common.Extensions.CollectionExtensions;
  using Common.Resources;
  using GalaSoft.MvvmLight.Command;
  using GalaSoft.MvvmLight.Messaging;

  using Dranetia.Phoenix.Shared.Util;
  using Dranetia.Phoenix.UI.Login;
  using Dranetia.Phoenix.UI.Tab.Messages;
  using Dranetia.Phoenix.UI.Tab.TabMode;
  using Dranetia.Phoenix.UI.Tab.ViewModel;
  using Dranetia.Phoenix.UI.Util;
  using Dranetia.Phoenix.UI.Util.Keyboard;
  using Dranetia.Phoenix.UI.ViewModel;
  using Dranetia.Serenity.Interfaces.Custom;

  public class SavePresetWindowViewModel : SeViewModelBase
  {
    private readonly IKeyboardShortcutManager _keyboardShortcutManager;

    private readonly IWorkspaceManager _workspaceManager;

    private readonly IGlobalWindowManager _globalWindowManager;

    private readonly IMessenger _messenger;

    private readonly ISecurityManager _securityManager;
    private readonly ILoginManager _loginManager;

    private readonly TabViewModelBase _tabViewModel;

    private bool _saveAsCollabTab;

    private bool _isSaveInProgress;

    private bool _isSaveConfirmationVisible;

    /// <summary>
    /// Set once a save has been sent or run. From then on CanExecuteSavePresetCommand returns false
    /// and ExecuteSavePresetCommand returns at once, so one dialog instance saves at most once.
    /// </summary>
    private bool _doneOnce;

    private bool _saveAsGlobalView;

    private string _selectedType;

    private string _name;

    private ObservableCollection<string> _shortcuts;

    /// <summary>
    /// The order matters: index 0 is the default selection. For a monitor wall tab the Tab entry is
    /// removed, so Types[0] is Workspace there.
    /// </summary>
    private ObservableCollection<string> _types =
      new ObservableCollection<string>() { PhoenixStrings.Tab, PhoenixStrings.Workspace };

    private string _selectedShortcut;

    private bool _isCollabTabCheckBoxVisible = false;

    private bool _isWarningVisible;

    private string _warningText;

    /// <summary>
    /// Closes the dialog after the confirmation has been shown. Its interval is set to 3000 ms in
    /// the constructor and only OnSaveSucceeded starts it; as a DispatcherTimer its Tick runs on
    /// the dispatcher thread.
    /// </summary>
    private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
    
    public SavePresetWindowViewModel(
      TabViewModelBase tabViewModel,
      IKeyboardShortcutManager keyboardShortcutManager,
      IWorkspaceManager workspaceManager,
      IGlobalWindowManager globalWindowManager,
      IMessenger messenger,
      ISecurityManager securityManager,
      ILoginManager loginManger)
    {
      // Every dependency is stored before SetPredefinedValues runs, because that method reaches
      // the security, keyboard shortcut and workspace managers through the property setters and
      // ValidateUI.
      this._keyboardShortcutManager = keyboardShortcutManager;
      this._workspaceManager = workspaceManager;
      this._tabViewModel = tabViewModel;
      this._globalWindowManager = globalWindowManager;
      this._messenger = messenger;
      this._securityManager = securityManager;
      this._loginManager = loginManger;

      // The commands must exist before IsSaveInProgress or IsSaveConfirmationVisible change,
      // because those setters call RaiseCanExecuteChanged on both commands.
      this.SavePresetCommand = new RelayCommand(this.ExecuteSavePresetCommand, this.CanExecuteSavePresetCommand);
      this.CancelPresetCommand = new RelayCommand(this.ExecuteCancelPresetCommand, this.CanExecuteCancelPresetCommand);

      // Any TabSavedMessage or NewWorkspaceSavedMessage on this messenger counts as success for
      // this dialog; Cleanup removes both registrations.
      this._messenger.Register<TabSavedMessage>(this, this.ReceiveTabSavedMessage);
      this._messenger.Register<NewWorkspaceSavedMessage>(this, this.ReceiveWorkspaceSavedMessage);

      this.SetPredefinedValues();
      timer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
      timer.Tick += this.OnTimerEvent;
    }

    public RelayCommand SavePresetCommand { get; private set; }

    public RelayCommand CancelPresetCommand { get; private set; }

    public ObservableCollection<string> Types
    {
      get => this._types;

      set => this.Set(ref this._types, value, false, "Types");
    }

    public bool SaveAsGlobalView
    {
      get => this._saveAsGlobalView;

      // Clearing the global flag also clears the collaborative flag, since a collaborative save is
      // always global. The SaveAsCollabTab setter ignores that inner clear unless Tab is the
      // selected type.
      set
      {
        this._saveAsGlobalView = value;

        if (!this._saveAsGlobalView)
        {
          this.SaveAsCollabTab = false;
        }

        this.NotifyPropertyChanged("SaveAsGlobalView");
        this.ValidateUI();
      }
    }

    public bool SaveAsCollabTab
    {
      get => this._saveAsCollabTab;

      // While Workspace is selected the value is ignored and nothing is notified. Setting it to
      // true forces SaveAsGlobalView to true, and that setter leaves this flag alone when given
      // true, so the two setters do not recurse.
      set
      {
        if(this.SelectedType != PhoenixStrings.Tab)
        {
          return;
        }

        this._saveAsCollabTab = value;

        if (this._saveAsCollabTab)
        {
          this.SaveAsGlobalView = true;
        }

        this.ValidateUI();
        this.NotifyPropertyChanged("SaveAsCollabTab");
        this.NotifyPropertyChanged("SaveAsGlobalView");
      }
    }

    public string SelectedType
    {
      get => this._selectedType;
      // A change of type first recalculates the collab checkbox and then overwrites Name from the
      // shortcut. On an investigation tab, choosing Tab hides the checkbox and choosing Workspace
      // leaves it as it was. On a standard tab with the manage-views permission, the checkbox
      // shows only for Tab outside sequence mode. Other tab types leave it untouched.
      set
      {
        if (this._selectedType == value)
        {
          return;
        }

        this._selectedType = value;
        this.NotifyPropertyChanged("SelectedType");

        if (this._tabViewModel.TabDefinition.TabType == TabType.Investigation)
        {
          if ((SelectedType != PhoenixStrings.Workspace || !CheckManageViewsPermission) && SelectedType == PhoenixStrings.Tab)
          {
            this.IsCollabTabCheckBoxVisible = false;
          }
        }
        else if (_tabViewModel.TabDefinition.TabType == TabType.Standard && CheckManageViewsPermission)
        {
          this.IsCollabTabCheckBoxVisible = !(_tabViewModel.TabDefinition.TabMode is SequenceTabModeModel) && this._selectedType == PhoenixStrings.Tab;
        }
        RefreshName();
        ValidateUI();
      }
    }

    public string Name
    {
      get => this._name;

      set
      {
        if (this.Set(ref this._name, value))
        {
          this.ValidateUI();
        }
      }
    }

    public ObservableCollection<string> Shortcuts
    {
      get => this._shortcuts;
      set => this.Set(ref this._shortcuts, value, false, "Shortcuts");
    }

    public string SelectedShortcut
    {
      get => this._selectedShortcut;

      set
      {
        if (this.Set(ref this._selectedShortcut, value, false, "SelectedShortcut"))
        {
          this.ValidateUI();
        }
      }
    }

    /// <summary>
    /// Read from the security manager on every access, not captured once at construction.
    /// </summary>
    public bool CheckManageViewsPermission
    {
      get => _securityManager.SerSystem.HasManageViewsPermission;
    }

    /// <summary>
    /// The global view checkbox is hidden when the login configuration uses multiple sites.
    /// </summary>
    public bool IsGlobalViewCheckBoxVisible
    {
      get => !_loginManager.ConfigurationModel.UseMultipleSites;
    }

    public bool IsCollabTabCheckBoxVisible
    {
      get => this._isCollabTabCheckBoxVisible;

      set => this.Set(ref this._isCollabTabCheckBoxVisible, value, false, "IsCollabTabCheckBoxVisible");
    }
    
    public bool IsWarningVisible
    {
      get => this._isWarningVisible;

      set => this.Set(ref this._isWarningVisible, value, false, "IsWarningVisible");
    }

    public string WarningText
    {
      get => this._warningText;

      set => this.Set(ref this._warningText, value, false, "WarningText");
    }

    public bool IsSaveConfirmationVisible
    {
      get => this._isSaveConfirmationVisible;

      set
      {
        // Both commands' CanExecute read this flag, so a real change must re-query them. An
        // unchanged value makes Set return false and raises nothing.
        if (this.Set(ref this._isSaveConfirmationVisible, value, false, "IsSaveConfirmationVisible"))
        {
          this.CancelPresetCommand.RaiseCanExecuteChanged();
          this.SavePresetCommand.RaiseCanExecuteChanged();
        }
      }
    }

    public bool IsSaveInProgress
    {
      get => this._isSaveInProgress;

      set
      {
        // Same reason as IsSaveConfirmationVisible: both CanExecute methods read this flag.
        if (this.Set(ref this._isSaveInProgress, value, false, "IsSaveInProgress"))
        {
          this.CancelPresetCommand.RaiseCanExecuteChanged();
          this.SavePresetCommand.RaiseCanExecuteChanged();
        }
      }
    }
    
    /// <summary>
    /// Runs once from the constructor. Setting SelectedType here already triggers RefreshName and
    /// ValidateUI, but Shortcuts is still null at that point, so RefreshName does nothing and
    /// ValidateUI shows the empty-name warning. The calls at the end redo both once the shortcut
    /// list exists.
    /// </summary>
    private void SetPredefinedValues()
    {
      if (this._tabViewModel is MonitorWallTab.MonitorWallTabViewModel)
      {
        this._types.Remove(PhoenixStrings.Tab);
      }

      this.SelectedType = this.Types[0];

      if (SelectedType == PhoenixStrings.Tab && this._tabViewModel.TabDefinition.TabType == TabType.Standard && CheckManageViewsPermission)
      {
        // Like the SelectedType setter, this branch requires the manage-views permission.
        IsCollabTabCheckBoxVisible = _tabViewModel.TabDefinition.TabMode is SequenceTabModeModel ? false : true;
      }

      var keyboardShortcutAsList = this._keyboardShortcutManager.GetKeyboardShortcutsForTabsAndWorkspaces().ToObservableCollection();

      // The placeholder goes in at index 0, so the default selection means no shortcut and the
      // real shortcuts start at index 1.
      keyboardShortcutAsList.AddHead(PhoenixStrings.ShortcutComboBoxDefaultText);
      this.Shortcuts = keyboardShortcutAsList;
      this.SelectedShortcut = this.Shortcuts[0];

      this.RefreshName();
      this.ValidateUI();
    }

    /// <summary>
    /// Returns the first entry in list order, placeholder included, that the keyboard shortcut
    /// manager reports as unused. Returns an empty string when the list is null, empty or fully
    /// used.
    /// </summary>
    private string GetFirstAvailableShortcut()
    {
      if (this.Shortcuts != null && this.Shortcuts.Count > 0)
      {
        foreach (var shortcut in this.Shortcuts)
        {
          if (!this._keyboardShortcutManager.IsUsed(shortcut))
          {
            return shortcut;
          }
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Sets the name by the selected shortcut even if there was written something in the Name textbox.
    /// </summary>
    private void RefreshName()
    {
      if (this.Shortcuts != null
          && this.SelectedShortcut != null
          && !string.IsNullOrEmpty(this.SelectedType))
      {
        // The number is the list position plus one. With the placeholder at index 0 selected, the
        // name is the type text, a space and 1; the third entry gives 3. A shortcut not found in
        // the list gives IndexOf -1 and so the number 0.
        var index = this.Shortcuts.IndexOf(this.SelectedShortcut) + 1;
        this.Name = string.Format("{0} {1}", this.SelectedType, index);
        this.NotifyPropertyChanged("Name");
      }
    }

    /// <summary>
    /// Saving is disabled after a save, while a save runs and while the confirmation shows.
    /// Warnings from ValidateUI do not disable it.
    /// </summary>
    private bool CanExecuteSavePresetCommand()
    {
      return !this._doneOnce && !this.IsSaveInProgress && !this.IsSaveConfirmationVisible;
    }

    /// <summary>
    /// Only ValidateOnSave can stop the save, so duplicate-name and shortcut warnings still let it
    /// go ahead. IsSaveInProgress is raised first, which disables both commands for the whole save.
    /// </summary>
    private async void ExecuteSavePresetCommand()
    {
      if (this._doneOnce)
      {
        return;
      }

      this.IsSaveInProgress = true;
      var messageSent = false;

      try
      {
        if (this.ValidateOnSave())
        {
          var upn = "";

          // The placeholder entry means no shortcut and is passed on as null.
          var shortcut = this.SelectedShortcut.Equals(PhoenixStrings.ShortcutComboBoxDefaultText)
                           ? null
                           : this.SelectedShortcut;

          if (this.SelectedType == PhoenixStrings.Workspace)
          {
            if (this.SaveAsGlobalView)
            {
              upn = null;
            }
            else if (!string.IsNullOrEmpty(this._workspaceManager.CurrentUser.UPN))
            {
              upn = this._workspaceManager.CurrentUser.UPN;
            }
            else if (!string.IsNullOrEmpty(((IEmployeeInfo)this._workspaceManager.CurrentUser).Name))
            {
              upn = ((IEmployeeInfo)this._workspaceManager.CurrentUser).Name;
            }

            // The workspace itself is saved by the receiver of this message. Completion comes back
            // as a NewWorkspaceSavedMessage.
            this._messenger.Send(new NewWorkspaceSavingMessage(this.Name, upn, shortcut, this.SaveAsGlobalView));
            messageSent = true;
          }
          else if (this.SelectedType == PhoenixStrings.Tab)
          {
            this._tabViewModel.TabDefinition.IsCollaborative = this.SaveAsCollabTab;
            this._tabViewModel.TabDefinition.SaveAsGlobalTab = this.SaveAsGlobalView;

            // The checks run in order, so a collaborative save uses the collab mode even on an
            // investigation or TrafficXpert tab. A non-collaborative tab in sequence mode passes
            // null to SetTabModeAsync.
            Type mode;
            if (this.SaveAsCollabTab)
            {
              mode = typeof(TabMode.CollabTabModeModel);
            }
            else if (this._tabViewModel.TabDefinition.TabType == TabType.Investigation)
            {
              mode = typeof(TabMode.InvestigationTabModeModel);
            }
            else if (_tabViewModel.TabDefinition.TabType == TabType.TrafficXpert)
            {
              mode = typeof(TrafficXpertTab.TrafficXpertTabModeModel);
            }
            else if (this._tabViewModel.TabDefinition.TabMode is TabMode.SequenceTabModeModel)
            {
              mode = null;
            }
            else
            {
              mode = typeof(TabMode.NormalTabModeModel);
            }

            await this._tabViewModel.TabDefinition.SetTabModeAsync(mode);
            await this._workspaceManager.SaveTabAsync(this._tabViewModel, this.Name, null, shortcut, this.SaveAsGlobalView, this.SaveAsCollabTab);
            messageSent = true;
          }
        }
      }
      finally
      {
        // After a send or save, IsSaveInProgress stays true until OnSaveSucceeded clears it, and
        // _doneOnce blocks another attempt. If validation failed or a call threw before that
        // point, only the progress flag is cleared, so the user can fix the name and try again.
        if (messageSent)
        {
          this._doneOnce = true;
        }
        else
        {
          this.IsSaveInProgress = false;
        }
      }
    }

    /// <summary>
    /// Fails only on a null, empty or whitespace-only name and shows the empty-name warning. Unlike
    /// ValidateUI it does not check duplicates or shortcuts.
    /// </summary>
    private bool ValidateOnSave()
    {
      var validated = true;
      var trimmedName = string.Empty;

      if(!string.IsNullOrEmpty(Name))
      {
        trimmedName = Name.Trim();
      }

      if (string.IsNullOrEmpty(trimmedName))
      {
        WarningText = PhoenixStrings.NameEmptyFieldValidation;
        this.IsWarningVisible = true;
        validated = false;
        return validated;
      };
      return validated;
    }

    /// <summary>
    /// Clears any warning, then shows the first problem it finds, in this order: empty name, name
    /// already used, no free shortcut while the placeholder is chosen, or selected shortcut already
    /// in use. The result only drives the warning text and never disables saving.
    /// </summary>
    private void ValidateUI()
    {
      this.IsWarningVisible = false;

      string text = string.Empty;
      if (!string.IsNullOrEmpty(Name))
      {
        text = Name.Trim();
      }

      if (string.IsNullOrEmpty(text))
      {
        this.WarningText = PhoenixStrings.NameEmptyFieldValidation;
        this.IsWarningVisible = true;
        return;
      }

      // A tab name is checked against TabDefinitions and a workspace name against
      // WorkspaceDefinitions, both ignoring case.
      if (this.SelectedType == PhoenixStrings.Tab)
      {
        if (this._workspaceManager != null && this._workspaceManager.TabDefinitions != null && this._workspaceManager.TabDefinitions.Where(i => !string.IsNullOrEmpty(i.Name) && (i.Name.ToLower() == text.ToLower())).Count() > 0)
        {
          this.WarningText = PhoenixStrings.SavePresetWindowExistingTabNameWarning;
          this.IsWarningVisible = true;
          return;
        }
      }
      else
      {
        if (this._workspaceManager != null && this._workspaceManager.WorkspaceDefinitions != null && this._workspaceManager.WorkspaceDefinitions.Where(i => !string.IsNullOrEmpty(i.Name) && (i.Name.ToLower() == text.ToLower())).Count() > 0)
        {
          this.WarningText = PhoenixStrings.SavePresetWindowExistingWorkspaceNameWarning;
          this.IsWarningVisible = true;
          return;
        }
      }

      var firstAvailableShortcut = this.GetFirstAvailableShortcut();
      if (PhoenixStrings.ShortcutComboBoxDefaultText.Equals(this.SelectedShortcut) && string.IsNullOrEmpty(firstAvailableShortcut))
      {
        this.WarningText = PhoenixStrings.SavePresetWindowNoAvailableShortcutWarning;
        this.IsWarningVisible = true;
        return;
      }

      // Asks the workspace manager, across all search options, whether the selected shortcut is
      // taken, given the global flag and the current user's UPN. A hit warns that saving will
      // overwrite it.
      if (this._workspaceManager.IsKeyboardShortcutInUse(this.SelectedShortcut, this.SaveAsGlobalView, Guid.Empty, this._workspaceManager.CurrentUser.UPN, KeyboardShortcutSearchOptions.All))
      {
        this.WarningText = PhoenixStrings.SavePresetWindowOverwriteShortcutWarning;
        this.IsWarningVisible = true;
        return;
      }
    }

    private bool CanExecuteCancelPresetCommand()
    {
      // Cancel is blocked during a save and during the confirmation, when the timer closes the
      // window instead.
      return !this.IsSaveInProgress && !this.IsSaveConfirmationVisible;
    }

    private async void ExecuteCancelPresetCommand()
    {
      await this.CloseSavePresetWindow();
    }

    private void ReceiveTabSavedMessage(TabSavedMessage obj)
    {
      this.OnSaveSucceeded();
    }

    private void ReceiveWorkspaceSavedMessage(NewWorkspaceSavedMessage obj)
    {
      this.OnSaveSucceeded();
    }

    /// <summary>
    /// Clears progress and warnings and shows the confirmation, which disables both commands. The
    /// timer then closes the window after 3000 ms.
    /// </summary>
    private void OnSaveSucceeded()
    {
      this.IsSaveInProgress = false;
      this.IsWarningVisible = false;
      this.IsSaveConfirmationVisible = true;
      timer.Start();
    }

    private async void OnTimerEvent(object sender, EventArgs e)
    {
      // Stopped first because a DispatcherTimer keeps ticking until stopped, and the close should
      // happen once.
      timer.Stop();
      await this.CloseSavePresetWindow();
    }

    /// <summary>
    /// Stops the timer so a pending tick cannot fire after a cancel, then asks the global window
    /// manager to close opened SavePresetWindow instances.
    /// </summary>
    private async Task CloseSavePresetWindow()
    {
      this.timer.Stop();
      await this._globalWindowManager.CloseOpenedWindows<SavePresetWindow>(true);
    }

    /// <summary>
    /// Detaches the tick handler and drops the timer, then removes both message registrations so
    /// this instance no longer reacts to saves.
    /// </summary>
    public override void Cleanup()
    {
      if (this.timer != null)
      {
        this.timer.Stop();
        this.timer.Tick -= this.OnTimerEvent;
        this.timer = null;
      }

      this._messenger.Unregister<TabSavedMessage>(this);
      this._messenger.Unregister<NewWorkspaceSavedMessage>(this);

      base.Cleanup();
    }
  }
}
