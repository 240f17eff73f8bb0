/*
 * Binds keyboard shortcuts to saved workspaces and tabs. Ctrl+Shift and Alt digit combinations
 * become system-wide hotkeys through NHotkey. G-series keys arrive instead through LoadShortcut
 * and are matched by display string. Messenger events drive the order: a workspace-loaded
 * notification registers hotkeys, and a reload removes and re-registers them. GlobalShortcutNames
 * records each registered name so that RemoveGlobalKeys and Dispose can unregister them.
 */
using static WpfUsbHidLibrary.Devices.GSeriesKeyboard;
using NHotkey.Wpf;
using NHotkey;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Util.Keyboard
{
    public class OpsCenterKeyboardShortcutManager : KeyboardShortcutManagerBase, IDisposable, IKeyboardShortcutManager
    {
        /// <summary>
        /// Resolved on first access through the WorkspaceManager property, not at construction.
        /// </summary>
        private readonly Lazy<IWorkspaceManager> _workspaceManager;
        private IWorkspaceManager WorkspaceManager => _workspaceManager.Value;
        /// <summary>
        /// A name is added on each registration attempt before AddOrReplace runs, so it is recorded
        /// even if registration throws and can repeat when definitions share a shortcut.
        /// </summary>
        private IList<string> GlobalShortcutNames { get; }

        /// <summary>
        /// None means no G-series shortcuts are generated; otherwise this is the last G key value
        /// included for each M key.
        /// </summary>
        public GKeys MaxKeyboardGkeys { get; set; } = GKeys.None;
        private IMessenger Messenger { get; }

        public OpsCenterKeyboardShortcutManager(Lazy<IWorkspaceManager> workspaceManager, IMessenger messenger)
            : base(messenger)
        {
            _workspaceManager = workspaceManager;
            Messenger = messenger;
            GlobalShortcutNames = new List<string>();

            // Register messages to receive
            Messenger.Register<NotificationMessage>(this, NotificationMessageReceived);
            Messenger.Register<WorkspaceManagerSavingDataObjectMessage>(this, DataObjectUpdated);
            Messenger.Register<WorkspaceManagerReLoadedMessage>(this, ReceiveWorkspaceManagerReloadedMessage);
        }

        /// <summary>
        /// Loads a shortcut based on a g-series key.
        /// </summary>
        /// <param name="shortcutNumber">G-Series key</param>
        public void LoadShortcut(int shortcutNumber, GSeriesInputDeviceBase keyboardWithGkeys)
        {
            // The device maps the number to a G/M key pair; a null mapping leaves both keys as
            // None.
            var shortcut = new GSeriesKeyboardShortcut(shortcutNumber, keyboardWithGkeys);

            // Only a number with neither key known is rejected; a pair with just one None is still
            // looked up.
            if (shortcut.GKey == GKeys.None && shortcut.MKey == MKeys.None)
            {
                Log.DebugFormat1("Unknown shortcut number {0}", shortcutNumber);
                return;
            }

            LoadShortcutFromGSeriesKeyboard(shortcut);
        }

        /// <summary>
        /// Workspaces take precedence: a workspace whose stored shortcut equals the display string
        /// and has a SerWorkspace opens and stops the search. A matching workspace without a
        /// SerWorkspace falls through to the tab lookup.
        /// </summary>
        private void LoadShortcutFromGSeriesKeyboard(GSeriesKeyboardShortcut shortcut)
        {
            if (WorkspaceManager.WorkspaceDefinitions != null)
            {
                var workspaceDef = WorkspaceManager.WorkspaceDefinitions
                    .FirstOrDefault(t => t.KeyboardShortcut == shortcut.DisplayString);
                var saveWorkspace = workspaceDef?.SerWorkspace;
                if (saveWorkspace != null)
                {
                    WorkspaceManager.OpenWorkspace(saveWorkspace);
                    return;
                }
            }

            if (WorkspaceManager.TabDefinitions != null)
            {
                var tabDef = WorkspaceManager.TabDefinitions
                    .FirstOrDefault(t => t.KeyboardShortcut == shortcut.DisplayString);
                if (tabDef != null)
                {
                    // A null window is passed because a key press, unlike a drop, has no target
                    // tab window.
                    WorkspaceManager.OpenTab(tabDef, LaunchContentSourceTriggerType.KEYBOARD_SHORTCUT, null);
                }
            }
        }

        private void NotificationMessageReceived(NotificationMessage notificationMessage)
        {
            if (notificationMessage == null)
                return;

            // Other notifications are ignored, so hotkeys are first registered only after the
            // workspace manager reports it has loaded.
            if (notificationMessage.Notification == Constants.WorkspaceManagerLoadedMessage)
            {
                RegisterGlobalKeys();
            }
        }

        
        private void DataObjectUpdated(WorkspaceManagerSavingDataObjectMessage obj)
        {
            // The task from UpdateCurrentBindings is handed to RunAsync and not awaited, so the
            // message handler returns without waiting.
            UpdateCurrentBindings().RunAsync();
        }

        private void ReceiveWorkspaceManagerReloadedMessage(WorkspaceManagerReLoadedMessage obj)
        {
            // Removing first drops hotkeys of definitions that were deleted or changed, which
            // re-registering alone would not do since AddOrReplace only touches the names it is
            // given.
            RemoveGlobalKeys();
            RegisterGlobalKeys();
            UpdateCurrentBindings().RunAsync();
        }

        private IList<IPhxKeyboardShortcut> GetBasicKeyboardShortcutsForTabsAndWorkspaces()
        {
            IList<IPhxKeyboardShortcut> keys = new List<IPhxKeyboardShortcut>();

            // Key.D0 to Key.D9 are consecutive enum values, so this covers ten digits and yields
            // twenty shortcuts: Ctrl+Shift+digit and Alt+digit.
            for (Key key = Key.D0; key <= Key.D9; key++)
            {
                keys.Add(new BasicKeyboardShortcut(new KeyCombination(key,
                    (ModifierKeys.Control | ModifierKeys.Shift))));
                keys.Add(new BasicKeyboardShortcut(new KeyCombination(key, ModifierKeys.Alt)));
            }

            return keys;
        }

        private IList<IPhxKeyboardShortcut> GetCustomKeyboardShortcutsForTabsAndWorkspaces()
        {
            IList<IPhxKeyboardShortcut> keys = new List<IPhxKeyboardShortcut>();

            if (MaxKeyboardGkeys == GKeys.None)
                return keys;

            //The x-box keyboard sends 4 on start up, so we filter that out. 
            var MkeyList = Enum.GetValues(typeof(MKeys)).Cast<MKeys>()
                .Where(mk => mk != MKeys.None && mk != MKeys.X);
            // Enum.GetValues returns values in ascending numeric order, so each M key gets G keys
            // from the lowest up to MaxKeyboardGkeys. If MaxKeyboardGkeys is the third G value,
            // each M key yields three shortcuts.
            foreach (var mkey in MkeyList)
            {
                var GkeyList = Enum.GetValues(typeof(GKeys)).Cast<GKeys>()
                    .Where(gk => gk != GKeys.None);
                foreach (var gkey in GkeyList)
                {
                    keys.Add(new GSeriesKeyboardShortcut(gkey, mkey));

                    //Exit out of loop if max gkeys exceeds device capabilty.
                    //The MaxKeboardGkeys is set at the time the keyboard connects. 
                    //Setting it to at least all G keys to support xbox keypads.
                    if (gkey == MaxKeyboardGkeys)
                        break;
                }
            }
            return keys;
        }

        /// <summary>
        /// Gets all keyboard shortcuts currently assigned to tabs or workspaces
        /// </summary>
        public IList<string> GetKeyboardShortcutsForTabsAndWorkspaces()
        {
            // Builds every offered combination, G-series first and then the basic ones, whether or
            // not any definition uses it, and returns only the display strings.
            List<IPhxKeyboardShortcut> keys = new List<IPhxKeyboardShortcut>();
            keys.AddRange(GetCustomKeyboardShortcutsForTabsAndWorkspaces());
            keys.AddRange(GetBasicKeyboardShortcutsForTabsAndWorkspaces());
            return keys.Select(s => s.DisplayString).ToList();
        }
        /// <summary>
        /// Checks whether the given keyboard shortcut is used by any tabs or workspaces
        /// </summary>
        public bool IsUsed(string keyboardShortcutDisplayString)
        {
            // Comparison is exact string equality; a null collection counts as having no matches,
            // and workspaces are checked before tabs.
            var workspaces = WorkspaceManager.WorkspaceDefinitions;
            if (workspaces != null)
            {
                var workspaceCount = workspaces.Count(t => t.KeyboardShortcut == keyboardShortcutDisplayString);
                if (workspaceCount > 0)
                    return true;
            }

            var tabs = WorkspaceManager.TabDefinitions;
            if (tabs != null)
            {
                var tabCount = tabs.Count(t => t.KeyboardShortcut == keyboardShortcutDisplayString);
                if (tabCount > 0)
                    return true;
            }
            return false;
        }

        public void RegisterGlobalKeys()
        {
            RegisterWorkspaceGlobalKeys();
            RegisterTabGlobalKey();
        }

        private void RegisterWorkspaceGlobalKeys()
        {
            if (WorkspaceManager.WorkspaceDefinitions == null)
            {
                return;
            }

            // The filtered definitions are copied with ToList before registering, and definitions
            // with no shortcut text are skipped.
            foreach (var model in WorkspaceManager.WorkspaceDefinitions.Where(t => !string.IsNullOrEmpty(t.KeyboardShortcut)).ToList())
            {
                // GetKeyboardShortcut may return a G-series shortcut or null; RegisterGlobalKey
                // ignores both, so only basic digit combinations become hotkeys.
                var shortcut = GetKeyboardShortcut(model.KeyboardShortcut);
                RegisterGlobalKey(shortcut, OpenSavedPresetHandler);
            }
        }
        private void RegisterTabGlobalKey()
        {
            if (WorkspaceManager.TabDefinitions == null)
            {
                return;
            }

            foreach (var tabDefinitionModel in WorkspaceManager.TabDefinitions.Where(t => !string.IsNullOrEmpty(t.KeyboardShortcut)).ToList())
            {
                var shortcut = GetKeyboardShortcut(tabDefinitionModel.KeyboardShortcut);
                // Workspaces and tabs share one handler, which resolves the target by the hotkey
                // name when the key is pressed.
                RegisterGlobalKey(shortcut, OpenSavedPresetHandler);
            }
        }
        
        private void RegisterGlobalKey(IPhxKeyboardShortcut shortcut, EventHandler<HotkeyEventArgs> handler)
        {
            if (shortcut == null)
            {
                return;
            }
            var name = shortcut.DisplayString;
            // Only BasicKeyboardShortcut is registered; G-series shortcuts match no case and are
            // left to LoadShortcut.
            switch (shortcut)
            {
                case BasicKeyboardShortcut basicShortcut:
                {
                    try
                    {
                        GlobalShortcutNames.Add(name);
                        // The display string doubles as the hotkey name, and the handler receives
                        // it as HotkeyEventArgs.Name to find matching definitions.
                        HotkeyManager.Current.AddOrReplace(
                            name, 
                            basicShortcut.Gesture.Key, 
                            basicShortcut.Gesture.Modifiers, 
                            handler);
                    }
                    catch (Exception e)
                    {
                        // A failed registration is logged, and the remaining shortcuts are still
                        // registered.
                        Log.WarnException(name, e);
                    }
                
                    break;
                }
            }
        }

        private void OpenSavedPresetHandler(object sender, HotkeyEventArgs e)
        {
            // If only one collection is null, the null-conditional below gives a null list and
            // every step for that kind is skipped.
            if (WorkspaceManager.WorkspaceDefinitions == null && WorkspaceManager.TabDefinitions == null)
            {
                return;
            }

            WorkspaceDefinitionModel selectedWorkspaceModel = null;
            TabDefinitionModel selectedTabModel = null;

            var workspaceTabs = WorkspaceManager.WorkspaceDefinitions?
                .Where(t => t.KeyboardShortcut == e.Name)
                .ToList();

            var tabsToOpen = WorkspaceManager.TabDefinitions?
                .Where(t => t.KeyboardShortcut == e.Name).ToList();

            // Prefer Workspaces/Tabs not saved as globals created 
            // and owned by the user.
            if (workspaceTabs != null && selectedWorkspaceModel == null && selectedTabModel == null)
            {
                selectedWorkspaceModel = workspaceTabs.FirstOrDefault(
                   w => !w.SaveAsGlobalWorkspace &&
                   !string.IsNullOrEmpty(w.Owner) &&
                   w.Owner.Equals(WorkspaceManager.CurrentUser.Name));
            }
            if (tabsToOpen != null && selectedWorkspaceModel == null && selectedTabModel == null)
            {
                selectedTabModel = tabsToOpen.FirstOrDefault(
                    t => !t.SaveAsGlobalTab
                    && !string.IsNullOrEmpty(t.Owner)
                    && t.Owner.Equals(WorkspaceManager.CurrentUser.Name));
            }


            // Prefer saved global Workspaces/Tabs, only if previous
            // lookup returned null.
            if (workspaceTabs != null && selectedWorkspaceModel == null && selectedTabModel == null)
            {
                selectedWorkspaceModel = workspaceTabs.FirstOrDefault(w => w.SaveAsGlobalWorkspace);
            }
            if (tabsToOpen != null && selectedWorkspaceModel == null && selectedTabModel == null)
            {
                selectedTabModel = tabsToOpen.FirstOrDefault(t => t.SaveAsGlobalTab);
            }


            // If the prior two lookups were null then we are desperatly
            // now looking for any old workspace.
            if (workspaceTabs != null && selectedWorkspaceModel == null && selectedTabModel == null)
            {
                selectedWorkspaceModel = workspaceTabs.FirstOrDefault(w => !w.SaveAsGlobalWorkspace);
            }
            if (tabsToOpen != null && selectedWorkspaceModel == null && selectedTabModel == null)
            {
                selectedTabModel = tabsToOpen.FirstOrDefault(t => !t.SaveAsGlobalTab);
            }
            if (selectedWorkspaceModel != null)
            {
                // The jump-to-time popup is closed before the workspace or tab opens.
                Messenger.Send(new CloseJumpToTimePopupMessage());
                WorkspaceManager.OpenWorkspace(selectedWorkspaceModel.SerWorkspace);
            }
            if (selectedTabModel != null)
            {
                Messenger.Send(new CloseJumpToTimePopupMessage());
                WorkspaceManager.OpenTab(selectedTabModel, LaunchContentSourceTriggerType.KEYBOARD_SHORTCUT, null);
            }
        }

        private IPhxKeyboardShortcut GetKeyboardShortcut(string keyboardShortcutDisplayString)
        {
            // Basic combinations are searched before G-series ones; text matching neither
            // generated list gives null.
            var shortcut = GetBasicKeyboardShortcutsForTabsAndWorkspaces()
                .FirstOrDefault(t => t.DisplayString == keyboardShortcutDisplayString);
            if (shortcut != null)
                return shortcut;

            shortcut = GetCustomKeyboardShortcutsForTabsAndWorkspaces()
                .FirstOrDefault(t => t.DisplayString == keyboardShortcutDisplayString);
            if (shortcut != null)
                return shortcut;

            return null;
        }

        public void RemoveGlobalKeys()
        {
            // Every recorded name is unregistered, and then the list is emptied so the next
            // registration starts fresh.
            foreach (var name in GlobalShortcutNames)
            {
                HotkeyManager.Current.Remove(name);
            }

            GlobalShortcutNames.Clear();
        }

        /// <summary>
        /// Disposing unregisters all hotkeys this manager added.
        /// </summary>
        public void Dispose()
        {
            RemoveGlobalKeys();
        }

        protected override Task<ISerPhxUserPreferences> GetGlobalPreferences()
        {
            return WorkspaceManager.GetGlobalPreferences();
        }

        protected override Task<ISerPhxUserPreferences> GetUserPreferences()
        {
            return WorkspaceManager.GetUserPreferences();
        }

        protected override void WriteUserPreferencesToFile(ISerPhxUserPreferences preferences)
        {
            try
            {
                // Preferences are written as JSON. CreateDirectory leaves an existing folder in
                // place, and any failure is only logged at debug level, not rethrown.
                var prefString = Newtonsoft.Json.JsonConvert.SerializeObject(preferences);
                System.IO.Directory.CreateDirectory(SharedUserPreferencesPath);
                Common.Util.DataFileHelper.WriteDataToFile(prefString, SharedUserPreferencesFullPath);
            }
            catch (Exception e)
            {
                Log.DebugException("Failed to save shared user preferences.", e);
            }
        }

    }

    public class BasicKeyboardShortcut : IPhxKeyboardShortcut
    {
        public KeyCombination Gesture { get; set; }
        public BasicKeyboardShortcut(KeyCombination gesture)
        {
            Gesture = gesture;
        }

        /// <summary>
        /// The text comes from the key gesture and is what definitions store as their
        /// KeyboardShortcut.
        /// </summary>
        public string DisplayString => Gesture.DisplayString;
    }
    public class GSeriesKeyboardShortcut: IPhxKeyboardShortcut
    {
        public GKeys GKey { get; set; }
        public MKeys MKey { get; set; }
        public GSeriesKeyboardShortcut(GKeys gKey, MKeys mKey)
        {
            GKey = gKey;
            MKey = mKey;
        }

        /// <summary>
        /// Builds the shortcut from a device's shortcut number; an unmapped number leaves both keys
        /// None, which LoadShortcut rejects.
        /// </summary>
        public GSeriesKeyboardShortcut(int shortcutNumber, GSeriesInputDeviceBase keyboardWithGkeys)
        {
            var data = keyboardWithGkeys.GetKeysForShortcutNumber(shortcutNumber);
            if (data != null)
            {
                GKey = data.Item1;
                MKey = data.Item2;
            }
            else
            {
                GKey = GKeys.None;
                MKey = MKeys.None;
            }
        }
        /// <summary>
        /// The enum names in the form "GKey (MKey)"; this string is compared against the shortcuts
        /// stored on definitions.
        /// </summary>
        public string DisplayString => $"{GKey} ({MKey})";
    }
}
