/*
 * Wraps an ISerWorkspace so the UI can bind to it. Most properties read and write straight through
 * to the wrapped object and raise notifications for themselves and for dependent values such as
 * Label and SerWorkspace. Save rights are read once at construction. Ownership decides both the
 * global-workspace flag and whether a user icon is shown. Clone copies the wrapped workspace into
 * a new model.
 */
using System;
using Dranetia.Phoenix.Common.Extensions.User;
using System.Collections.ObjectModel;
using System.Linq;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Services;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab
{
    public class WorkspaceDefinitionModel : SeObservableObject, ICloneable
    {
        private ISerWorkspace _serWorkspace;
        private IKeyboardShortcutManager _keyboardShortcutManager;
        private ISerUser _serUser;
        private ISerSystem _serSystem;
        private IWorkspaceManager _workspaceManager;
        private bool _saveAsGlobalWorkspace;
        private bool _isUserIconVisible;
        private bool _hasSaveWorkspacePermission = true;
        private ObservableCollection<string> _shortcuts;
        private bool _isEditing;
        /// <summary>
        /// Resolves the workspace manager from the service locator. SerWorkspace must be assigned
        /// before GetSaveWorkspacePermission, which reads it.
        /// </summary>
        public WorkspaceDefinitionModel(ISerWorkspace serWorkspace, ISerUser serUser, ISerSystem serSystem)
        {
            SerWorkspace = serWorkspace;
            SerUser = serUser;
            SerSystem = serSystem;
            _workspaceManager = CommonViewModelLocator.Resolve<IWorkspaceManager>();
            GetSaveWorkspacePermission();
        }

        /// <summary>
        /// Same as the other constructor, but the workspace manager is supplied by the caller.
        /// </summary>
        public WorkspaceDefinitionModel(ISerWorkspace serWorkspace, ISerUser serUser, ISerSystem serSystem, IWorkspaceManager workspaceManager)
        {
            SerWorkspace = serWorkspace;
            SerUser = serUser;
            SerSystem = serSystem;
            _workspaceManager = workspaceManager;
            GetSaveWorkspacePermission();
        }

        /// <summary>
        /// Resolved on first read and cached afterwards.
        /// </summary>
        public IKeyboardShortcutManager KeyboardShortcutManager
        {
            get
            {
                if (_keyboardShortcutManager == null)
                {
                    _keyboardShortcutManager = CommonViewModelLocator.Resolve<IKeyboardShortcutManager>();
                }
                return _keyboardShortcutManager;
            }
        }

        /// <summary>
        ///     The ISerWorkspace encapsulated by this instance    
        /// </summary>
        public ISerWorkspace SerWorkspace
        {
            get { return _serWorkspace; }
            set
            {
                if (_serWorkspace != value)
                {
                    _serWorkspace = value;
                    RaisePropertyChanged(() => SerWorkspace);
                }
            }
        }

        /// <summary>
        /// Pass-through properties like this one also raise SerWorkspace, so bindings on the
        /// wrapped object refresh.
        /// </summary>
        public Guid SavedFromId
        {
            get { return _serWorkspace.SavedFromId; }
            set
            {
                if (_serWorkspace.SavedFromId != value)
                {
                    _serWorkspace.SavedFromId = value;
                    RaisePropertyChanged(() => SavedFromId);
                    RaisePropertyChanged(()=>SerWorkspace);
                }
            }
        }

        public bool LastLoaded
        {
            get { return _serWorkspace.LastLoaded; }
            set
            {
                if (_serWorkspace.LastLoaded != value)
                {
                    _serWorkspace.LastLoaded = value;
                    RaisePropertyChanged(() => LastLoaded);
                    RaisePropertyChanged(()=>SerWorkspace);
                }
            }

        }

        /// <summary>
        /// Label also changes, because it appends "*" while the workspace is dirty.
        /// </summary>
        public bool IsDirty
        {
            get { return _serWorkspace.IsDirty; }
            set
            {
                if (_serWorkspace.IsDirty != value)
                {
                    _serWorkspace.IsDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                    RaisePropertyChanged(() => Label);
                    RaisePropertyChanged(()=>SerWorkspace);
                }
            }

        }

        public Guid Id { get { return _serWorkspace.Id; } }

        /// <summary>
        /// The stored name has leading whitespace removed; for example, "  Lobby" is stored as
        /// "Lobby". Every change marks the workspace dirty, so its Label becomes "Lobby*".
        /// </summary>
        public string Name
        {
            get { return _serWorkspace.Name; }
            set
            {
                if (_serWorkspace.Name != value)
                {
                    _serWorkspace.Name = value.TrimStart();
                    RaisePropertyChanged(() => Name);
                    RaisePropertyChanged(() => Label);
                    RaisePropertyChanged(()=>SerWorkspace);
                    // Renaming marks the workspace dirty.
                    IsDirty = true;
                }
            }
        }

        public string Label
        {
            get { return (IsDirty) ? Name + "*" : Name; }
        }

        public string ShortcutHeader => PhoenixStrings.ShortcutHeader;

        public bool IsExplicitlySaved
        {
            get { return _serWorkspace.IsExplicitlySaved; }
            set
            {
                if (_serWorkspace.IsExplicitlySaved != value)
                {
                    _serWorkspace.IsExplicitlySaved = value;
                    RaisePropertyChanged(() => IsExplicitlySaved);
                    RaisePropertyChanged(()=>SerWorkspace);
                }
            }
        }

        /// <summary>
        /// A new shortcut marks the workspace dirty, which refreshes Label as well.
        /// </summary>
        public string KeyboardShortcut
        {
            get { return _serWorkspace.KeyboardShortcut; }
            set
            {
                if (_serWorkspace.KeyboardShortcut != value)
                {
                    _serWorkspace.KeyboardShortcut = value;
                    RaisePropertyChanged(() => KeyboardShortcut);
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Provides direct access to the current users login and system information.
        /// </summary>
        public ISerUser SerUser
        {
            // Neither this setter nor the SerSystem one raises change notifications.
            get { return _serUser; }
            set
            {
                if(_serUser != value)
                {
                    _serUser = value;
                }
            }
        }

        public ISerSystem SerSystem
        {
            get { return _serSystem; }
            set
            {
                if(_serSystem != value)
                {
                    _serSystem = value;
                }
            }
        }

        public IWorkspaceManager WorkspaceManager
        {
            get { return _workspaceManager; }
            private set { _workspaceManager = value; }
        }

        /// <summary>
        /// Starts true and is lowered only by GetSaveWorkspacePermission.
        /// </summary>
        public bool HasSaveWorkspacePermission
        {
            get { return _hasSaveWorkspacePermission; }
            set
            {
                if (_hasSaveWorkspacePermission != value)
                {
                    _hasSaveWorkspacePermission = value;
                    RaisePropertyChanged(() => HasSaveWorkspacePermission);
                }
            }
        }

        public bool CheckManageViewsPermission => SerSystem != null && SerSystem.HasManageViewsPermission;
        

        /// <summary>
        /// The getter has side effects. With no owner and an existing data object, the workspace is
        /// global and the icon is hidden. With a non-empty owner it is not global, and the icon
        /// shows only when the owner differs from the current user once both names pass through
        /// RemoveLocalDomain. Any other case returns the stored flag. Each path that decides writes
        /// the flag, and it may also change IsUserIconVisible.
        /// </summary>
        public bool SaveAsGlobalWorkspace
        {
            get
            {              
                //if the owner equals null and it is not a new workspace
                if (_serWorkspace.Owner == null &&
                     _serWorkspace.SerDataObject != null)
                {
                    //hide the user icon
                    IsUserIconVisible = false;
                    //save as a global workspace
                    return _saveAsGlobalWorkspace = true;
                }

                if(!string.IsNullOrEmpty(_serWorkspace.Owner))
                {
                    //if the owner is the same as current user, hide the user icon
                    if (_serWorkspace.Owner.RemoveLocalDomain() == _workspaceManager.CurrentUser.Name.RemoveLocalDomain())
                    {
                        IsUserIconVisible = false;
                    }
                    else //show the user icon
                    {
                        IsUserIconVisible = true;
                    }
                    return _saveAsGlobalWorkspace = false;
                }

                return _saveAsGlobalWorkspace;
            }
            // Setting it true clears the owner. Setting it false makes the current user the owner,
            // by UPN first and then by Name; if both are empty, the owner is left unchanged.
            set
            {
                if (value)
                {
                    Owner = null;
                }
                else
                {
                    if (!string.IsNullOrEmpty(SerUser.UPN))
                    {
                        Owner = SerUser.UPN;
                    }
                    else if (!string.IsNullOrEmpty(SerUser.Name))
                    {
                        Owner = SerUser.Name;
                    }
                }

                _saveAsGlobalWorkspace = value;
                RaisePropertyChanged(() => SaveAsGlobalWorkspace);
                RaisePropertyChanged(() => Owner);
            }
        }

        public string Owner
        {
            get { return _serWorkspace.Owner; }
            set
            {
                if (_serWorkspace.Owner != value)
                {
                    _serWorkspace.Owner = value;
                    RaisePropertyChanged(() => Owner);
                }
            }
        }

        public bool IsUserIconVisible
        {
            get { return _isUserIconVisible; }
            set
            {
                if (_isUserIconVisible != value)
                {
                    _isUserIconVisible = value;
                    RaisePropertyChanged(() => IsUserIconVisible);
                }
            }
        }

        public string ViewOwnerName => string.Format(PhoenixStrings.OwnerName, OwnerNameOrFriendlyName());

        /// <summary>
        /// Uses the user's own tooltip when it has a value, and otherwise the formatted owner name.
        /// </summary>
        public string Tooltip => _serWorkspace?.User?.GetTooltip().HasValue() == true
            ? _serWorkspace.User.GetTooltip()
            : ViewOwnerName;       

        /// <summary>
        /// The friendly name is preferred; Owner is the fallback when the workspace or its friendly
        /// name is null.
        /// </summary>
        public string OwnerNameOrFriendlyName()
        {
            return _serWorkspace?.OwnerFriendlyName ?? Owner;
        }

		/// <summary>
		/// Built once from the shortcuts available for tabs and workspaces. The workspace's current
		/// shortcut goes at the head of the list when it is missing. Later changes to
		/// KeyboardShortcut do not rebuild the list.
		/// </summary>
		public ObservableCollection<string> Shortcuts
        {
            get
            {
                if (_shortcuts == null)
                {
                    _shortcuts = KeyboardShortcutManager.GetKeyboardShortcutsForTabsAndWorkspaces().ToObservableCollection();
                    //If this workspace has a shortcut already, add it
                    //Since we are not getting the shortcut from the list
                    if (!string.IsNullOrEmpty(KeyboardShortcut))
                    {
                        if (!_shortcuts.Contains(KeyboardShortcut))
                        {
                            _shortcuts.AddHead(KeyboardShortcut);
                        }
                    }

                }
                return _shortcuts;
            }
            set
            {
                if (_shortcuts != value)
                {
                    _shortcuts = value;
                    RaisePropertyChanged(()=>Shortcuts);
                }
            }
        }

        public bool IsEditing
        {
            get { return _isEditing; }

            set
            {
                if (_isEditing != value)
                {
                    _isEditing = value;
                    RaisePropertyChanged(()=>IsEditing);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A workspace with no data object keeps the default true. If reading CanEdit throws, the
        /// error is logged at debug level and saving is denied.
        /// </summary>
        private void GetSaveWorkspacePermission()
        {
            try
            {
                if (_serWorkspace.SerDataObject != null)
                {
                    HasSaveWorkspacePermission = _serWorkspace.SerDataObject.CanEdit;
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                HasSaveWorkspacePermission = false;
            }
        }

        /// <summary>
        /// Clones the wrapped workspace but shares the user and system objects. Save rights are
        /// read again from the clone, the global flag is copied across through its setter, and the
        /// owner is then copied so the setter does not replace it with the current user.
        /// </summary>
        public object Clone()
        {
            // Reading SaveAsGlobalWorkspace here runs its getter on this instance, so the source's
            // IsUserIconVisible may be updated as a side effect of cloning.
            return new WorkspaceDefinitionModel((ISerWorkspace) _serWorkspace.Clone(), SerUser, SerSystem)
            {
                SaveAsGlobalWorkspace = SaveAsGlobalWorkspace,
                Owner = Owner
            };
        }
    }
}
