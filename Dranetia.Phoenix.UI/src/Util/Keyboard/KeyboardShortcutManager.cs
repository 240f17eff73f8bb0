/*
 * Maps keyboard shortcuts to saved workspaces and tabs and opens the one that matches. Shortcuts
 * come in two kinds: G/M key combinations from a G-series keyboard, and Ctrl+Shift or Alt digit
 * gestures. G/M presses arrive through LoadShortcut or a messenger message and are looked up
 * directly. Digit gestures are registered as system-wide hotkeys through NHotkey, and their
 * presses go to OpenSavedPresetHandler. The shortcut's DisplayString ties everything together: it
 * is stored on definitions, used as the hotkey name, and recorded in GlobalShortcutNames so that
 * refresh and Dispose can unregister those hotkeys.
 */
using static WpfUsbHidLibrary.Devices.GSeriesKeyboard;
using NHotkey.Wpf;
using NHotkey;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.Util.Keyboard.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Util.Keyboard
{
    public class KeyboardShortcutManager : IKeyboardShortcutManager, IDisposable
    {
        /// <summary>
        /// Wrapped in Lazy so the workspace manager is not resolved in the constructor; it is first
        /// resolved when a handler or public method reads WorkspaceManager.
        /// </summary>
        private readonly Lazy<IWorkspaceManager> _workspaceManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        /// <summary>
        /// Highest G key the attached keyboard offers. Zero means no G-series keyboard, and the
        /// custom shortcut list is then empty.
        /// </summary>
        private GKeys _maxKeyboardGkeys;
        private readonly IList<string> GlobalShortcutNames; // Save the names added to HotkeyManager so that Dispose can remove the using the same names
        private IList<IPhxKeyboardShortcut> _basicShortcuts;
        private IList<IPhxKeyboardShortcut> _customShortcuts;
        private IWorkspaceManager WorkspaceManager => _workspaceManager.Value;

        /// <summary>
        /// Built on first read and cached. Assigning null makes the next read rebuild the 18
        /// default gestures.
        /// </summary>
        public IList<IPhxKeyboardShortcut> BasicShortcuts
        {
            get
            {
                if (_basicShortcuts == null)
                {
                    _basicShortcuts = GetBasicKeyboardShortcutsForTabsAndWorkspaces();
                }
                return _basicShortcuts;
            }
            set { _basicShortcuts = value; }
        }

        /// <summary>
        /// Built on first read from MaxKeyboardGkeys and then cached. A later change to
        /// MaxKeyboardGkeys has no effect until this property is set again, for example to null.
        /// </summary>
        public IList<IPhxKeyboardShortcut> CustomShortcuts
        {
            get
            {
                if (_customShortcuts == null)
                {
                    _customShortcuts = GetCustomKeyboardShortcutsForTabsAndWorkspaces();
                }

                return _customShortcuts;
            }
            set { _customShortcuts = value; }
        }

        public GKeys MaxKeyboardGkeys
        {
            get { return _maxKeyboardGkeys; }
            set { _maxKeyboardGkeys = value; }
        }
        /// <summary>
        /// Registers five messenger handlers. Hotkey registration waits for the workspace-manager
        /// loaded notification or reload message, because definitions are needed first.
        /// </summary>
        public KeyboardShortcutManager(Lazy<IWorkspaceManager> workspaceManager, IGlobalWindowManager globalWindowManager)
        {
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            GlobalShortcutNames = new List<string>();

            Messenger.Default.Register<KeyboardSpecialKeyMessage>(this, ReceiveKeyboardSpecialKeyMessage);
            Messenger.Default.Register<RegisterGlobalKeyMessage>(this, RegisterGlobalKeyMessageReceived);
            Messenger.Default.Register<RemoveGlobalKeyMessage>(this, RemoveGlobalKeyMessageReceived);
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, NotificationMessageReceived);
            Messenger.Default.Register<WorkspaceManagerReLoadedMessage>(this, ReceiveWorkspaceManagerReloadedMessage);
        }
        /// <summary>
        /// Loads Shortcut directly from key values received from GSeries keyboard
        /// </summary>
        /// <param name="shortcutNumber"></param>
        /// <param name="keyboardWithGkeys"> </param>
        public void LoadShortcut(int shortcutNumber, GSeriesInputDeviceBase keyboardWithGkeys)
        {
            var shortcut = new GSeriesKeyboardShortcut(shortcutNumber, keyboardWithGkeys);

            // The constructor leaves both keys at zero when the number maps to no known
            // combination. Such presses are logged and dropped rather than matched against
            // definitions.
            if (shortcut.GKey == 0 && shortcut.MKey == 0)
            {
                Log.DebugFormat1("Unknown shortcut number {0}", shortcutNumber);
                return;
            }

            LoadShortcutFromGSeriesKeyboard(shortcut);
        }
        private void ReceiveKeyboardSpecialKeyMessage(KeyboardSpecialKeyMessage keyboardSpecialKeyMessage)
        {
            if (keyboardSpecialKeyMessage == null)
                return;
            
            // The message carries G and M keys directly, so no number lookup is needed.
            var shortcut = new GSeriesKeyboardShortcut(keyboardSpecialKeyMessage.GKey, keyboardSpecialKeyMessage.MKey);

            LoadShortcutFromGSeriesKeyboard(shortcut);
        }
        /// <summary>
        /// Tries workspaces before tabs, and uses the first definition whose KeyboardShortcut
        /// equals the display string. A matching workspace with a null SerWorkspace does not stop
        /// the search, so a tab with the same shortcut can still open. If nothing matches, the
        /// press is ignored.
        /// </summary>
        private void LoadShortcutFromGSeriesKeyboard(GSeriesKeyboardShortcut shortcut)
        {
            //Open workspace if it exists.
            if (WorkspaceManager.WorkspaceDefinitions != null)
            {
                WorkspaceDefinitionModel workspace =
                    WorkspaceManager.WorkspaceDefinitions.FirstOrDefault(
                        t => t.KeyboardShortcut == shortcut.DisplayString);
                if (workspace != null)
                {
                    var serWorkspace = workspace.SerWorkspace;
                    if (serWorkspace != null)
                    {
                        WorkspaceManager.OpenWorkspace(serWorkspace);
                        return;
                    }
                }
            }
            //If Keyboard shortcut is not for a workspace, try to open tabs if exists
            if (WorkspaceManager.TabDefinitions != null)
            {
                var tabDefinition =
                    WorkspaceManager.TabDefinitions.FirstOrDefault(
                        t => t.KeyboardShortcut == shortcut.DisplayString);
                if (tabDefinition != null)
                {
                    WorkspaceManager.OpenTab(tabDefinition, LaunchContentSourceTriggerType.KEYBOARD_SHORTCUT);
                    return;
                }
            }
        }
        private void RegisterGlobalKeyMessageReceived(RegisterGlobalKeyMessage registerGlobalKeyMessage)
        {
            if (registerGlobalKeyMessage == null || registerGlobalKeyMessage.Shortcut == null)
                return;
            
            // Every hotkey registered this way is routed to OpenSavedPresetHandler, the same
            // handler used for workspace and tab shortcuts.
            RegisterGlobalKey(registerGlobalKeyMessage.Shortcut, OpenSavedPresetHandler);
        }
        private void RemoveGlobalKeyMessageReceived(RemoveGlobalKeyMessage removeGlobalKeyMessage)
        {
            if (removeGlobalKeyMessage == null || removeGlobalKeyMessage.Shortcut == null)
                return;

            // Removal works by display string, so a message with a non-null Shortcut but an empty
            // display string is ignored.
            if (string.IsNullOrEmpty(removeGlobalKeyMessage.ShortcutDisplayString))
                return;

            RemoveGlobalKey(removeGlobalKeyMessage.ShortcutDisplayString);
        }
        private void NotificationMessageReceived(GalaSoft.MvvmLight.Messaging.NotificationMessage notificationMessage)
        {
            if (notificationMessage == null)
            {
                return;
            }
            // The loaded notification only registers keys without removing any first. The reload
            // message below goes through RefreshGlobalKeys, which clears the old registrations
            // before registering again.
            if (notificationMessage.Notification == Constants.WorkspaceManagerLoadedMessage)
            {
                RegisterGlobalKeys();
            }
        }
        private void ReceiveWorkspaceManagerReloadedMessage(WorkspaceManagerReLoadedMessage obj)
        {
            RefreshGlobalKeys();
        }
        /// <summary>
        /// Builds a fresh list of 18 gestures on each call: Ctrl+Shift+1 to 9, then Alt+1 to 9. It
        /// uses top-row digit keys, not the numpad.
        /// </summary>
        public IList<IPhxKeyboardShortcut> GetBasicKeyboardShortcutsForTabsAndWorkspaces()
        {
            var shortcutList = new List<IPhxKeyboardShortcut>();
            //CTRL + SHIFT + { 1-9 }
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D1, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D2, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D3, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D4, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D5, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D6, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D7, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D8, ModifierKeys.Shift | ModifierKeys.Control)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D9, ModifierKeys.Shift | ModifierKeys.Control)));
            //ALT + { 1-9 }
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D1, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D2, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D3, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D4, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D5, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D6, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D7, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D8, ModifierKeys.Alt)));
            shortcutList.Add(new BasicKeyboardShortcut(new KeyGesture(Key.D9, ModifierKeys.Alt)));
            return shortcutList;
        }
        public bool IsGKeyboardEnabled()
        {
            return MaxKeyboardGkeys != 0;
        }
        /// <summary>
        /// Produces one GSeriesKeyboardShortcut per G/M pair. The outer loop covers each M key
        /// except NoKey and NA, and the inner loop covers non-zero G keys in Enum.GetValues order.
        /// </summary>
        public IList<IPhxKeyboardShortcut> GetCustomKeyboardShortcutsForTabsAndWorkspaces()
        {
            IList<IPhxKeyboardShortcut> shortcutList = new List<IPhxKeyboardShortcut>();
            if (!IsGKeyboardEnabled())
            {
                return shortcutList;
            }

            //Build filtered loops to reduce chance of exception being thrown due to the default switch statement
            IEnumerable<MKeys> mKeys = Enum.GetValues(typeof(MKeys)).Cast<MKeys>().Where(mk => mk != MKeys.NoKey && mk != MKeys.NA);
            foreach (MKeys mk in mKeys)
            {
                // The inner loop stops after adding MaxKeyboardGkeys, so that key is included. For
                // example, if MaxKeyboardGkeys is the third non-zero G key and three M keys pass
                // the filter, the list holds 9 shortcuts. If MaxKeyboardGkeys is not among the
                // enum values, every non-zero G key is added.
                IEnumerable<GKeys> gKeys = Enum.GetValues(typeof(GKeys)).Cast<GKeys>().Where(gk => (int)gk != 0);
                foreach (GKeys gk in gKeys)
                {
                    shortcutList.Add(new GSeriesKeyboardShortcut(gk, mk));
                    if(gk == MaxKeyboardGkeys)
                    {
                        break;
                    }
                }
            }

            return shortcutList;
        }
        /// <summary>
        /// Rebuilds both lists instead of using the cached properties, so it reflects the current
        /// MaxKeyboardGkeys. G-series strings come first, then the 18 basic gestures.
        /// </summary>
        public IList<string> GetKeyboardShortcutsForTabsAndWorkspaces()
        {
            var gSeriesKeyboardShortcuts = GetCustomKeyboardShortcutsForTabsAndWorkspaces().ToList();
            var basicKeyboardShortcuts = GetBasicKeyboardShortcutsForTabsAndWorkspaces().ToList();

            var totalShortcutsList = new List<IPhxKeyboardShortcut>();
            totalShortcutsList.AddRange(gSeriesKeyboardShortcuts);
            totalShortcutsList.AddRange(basicKeyboardShortcuts);

            var stringList = totalShortcutsList.Select(s => s.DisplayString).ToList();
            return stringList;
        }
        /// <summary>
        /// Reports whether any workspace or tab definition already uses this display string. A null
        /// argument matches definitions whose KeyboardShortcut is null.
        /// </summary>
        public bool IsUsed(string keyboardShortcutDisplayString)
        {
            var wspaces = WorkspaceManager.WorkspaceDefinitions;
            if (wspaces != null && wspaces.Count(t => t.KeyboardShortcut == keyboardShortcutDisplayString) > 0)
            {
                return true;
            }
            var tabdefs = WorkspaceManager.TabDefinitions;
            if (tabdefs != null && tabdefs.Count(t => t.KeyboardShortcut == keyboardShortcutDisplayString) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Order matters only for collisions. Each call uses AddOrReplace, so if two definitions
        /// share a gesture, the later registration replaces the earlier one under the same name.
        /// </summary>
        public void RegisterGlobalKeys()
        {
            RegisterWorkspaceGlobalKeys();
            RegisterTabGlobalKey();
            RegisterAppGlobalKeys();
        }
        private void RegisterWorkspaceGlobalKeys()
        {
            if (this.WorkspaceManager.WorkspaceDefinitions == null)
            {
                return;
            }
            // Definitions without a shortcut are skipped. Strings that resolve to no known
            // shortcut give null from GetKeyboardShortcut, and RegisterGlobalKey ignores null.
            IList<WorkspaceDefinitionModel> workspaces = WorkspaceManager.WorkspaceDefinitions
                .Where(t => !string.IsNullOrEmpty(t.KeyboardShortcut))
                .ToList();
            foreach (WorkspaceDefinitionModel workspace in workspaces)
            {
                IPhxKeyboardShortcut shortcut = GetKeyboardShortcut(workspace.KeyboardShortcut);
                RegisterGlobalKey(shortcut, OpenSavedPresetHandler);
            }
        }

        private void RegisterTabGlobalKey()
        {
            if (this.WorkspaceManager.TabDefinitions == null)
            {
                return;
            }
            IList<TabDefinitionModel> tabs = WorkspaceManager.TabDefinitions.Where(t => !string.IsNullOrEmpty(t.KeyboardShortcut)).ToList();
            foreach (TabDefinitionModel tab in tabs)
            {
                IPhxKeyboardShortcut shortcut = GetKeyboardShortcut(tab.KeyboardShortcut);
                RegisterGlobalKey(shortcut, OpenSavedPresetHandler);
            }
        }
        /// <summary>
        /// Only shortcuts whose exact runtime type is BasicKeyboardShortcut become system hotkeys;
        /// G-series shortcuts pass through without effect, since their presses arrive as messages
        /// instead. The hotkey is named by its display string, and NHotkey reports that string back
        /// as HotkeyEventArgs.Name.
        /// </summary>
        public void RegisterGlobalKey(IPhxKeyboardShortcut shortcut, EventHandler<HotkeyEventArgs> handler)
        {
            if (shortcut == null)
            {
                return;
            }
            string displayString = shortcut.DisplayString;
            if (shortcut.GetType() == typeof(BasicKeyboardShortcut))
            {
                var basicShortcut = (BasicKeyboardShortcut)shortcut;
                try
                {
                    // The name is recorded before AddOrReplace runs, so it stays in the list even
                    // if registration throws, and RemoveGlobalKeys will still try to remove it.
                    GlobalShortcutNames.Add(displayString);
                    HotkeyManager.Current.AddOrReplace(displayString, basicShortcut.Gesture.Key, basicShortcut.Gesture.Modifiers, handler);
                }
                catch (Exception ex)
                {
                    Log.WarnException(displayString, ex);
                }
            }
        }
        /// <summary>
        /// Resolves the pressed hotkey name to a single workspace or tab, in this order of
        /// preference: a non-global workspace owned by the current user, then such a tab, then a
        /// global workspace, then a global tab, then any non-global workspace, then any non-global
        /// tab.
        /// </summary>
        private void OpenSavedPresetHandler(object sender, HotkeyEventArgs e)
        {
            if (this.WorkspaceManager.WorkspaceDefinitions == null && this.WorkspaceManager.TabDefinitions == null)
            {
                return;
            }

            WorkspaceDefinitionModel workspace = null;
            TabDefinitionModel tab = null;

            var allWorkspaces = WorkspaceManager.WorkspaceDefinitions?
                .Where(t => t.KeyboardShortcut == e.Name)
                .ToList();

            var allTabs = WorkspaceManager.TabDefinitions?
                .Where(t => t.KeyboardShortcut == e.Name)
                .ToList();

            // Every step also requires workspace and tab to still be null, so the first match wins
            // and at most one of the two is ever set.
            if (allWorkspaces != null && workspace == null && tab == null)
            {
                // Ownership is compared with the current user's name using ordinal, case-sensitive
                // string Equals.
                workspace = allWorkspaces.FirstOrDefault(w => w.SaveAsGlobalWorkspace == false && !string.IsNullOrEmpty(w.Owner) &&
                    w.Owner.Equals(WorkspaceManager.CurrentUser.Name));
            }

            if (allTabs != null && workspace == null && tab == null)
            {
                tab = allTabs.FirstOrDefault(t => t.SaveAsGlobalTab == false && !string.IsNullOrEmpty(t.Owner) &&
                    t.Owner.Equals(WorkspaceManager.CurrentUser.Name));
            }

            if (allWorkspaces != null && workspace == null && tab == null)
            {
                //Match Global Only
                workspace = allWorkspaces.FirstOrDefault(w => w.SaveAsGlobalWorkspace);
            }

            if (allTabs != null && workspace == null && tab == null)
            {
                //Match Global Only
                tab = allTabs.FirstOrDefault(t => t.SaveAsGlobalTab);
            }

            if (allWorkspaces != null && workspace == null && tab == null)
            {
                //Match Local Only
                workspace = allWorkspaces.FirstOrDefault(w => !w.SaveAsGlobalWorkspace);
            }

            if (allTabs != null && workspace == null && tab == null)
            {
                //Match Local Only
                tab = allTabs.FirstOrDefault(t => !t.SaveAsGlobalTab);
            }

            // The jump-to-time popup is asked to close before the workspace or tab opens.
            if (workspace != null)
            {
                Messenger.Default.Send<CloseJumpToTimePopupMessage>(new CloseJumpToTimePopupMessage());
                this.WorkspaceManager.OpenWorkspace(workspace.SerWorkspace);
            }
            if (tab != null)
            {
                Messenger.Default.Send<CloseJumpToTimePopupMessage>(new CloseJumpToTimePopupMessage());
                this.WorkspaceManager.OpenTab(tab, LaunchContentSourceTriggerType.KEYBOARD_SHORTCUT);
            }
        }
        /// <summary>
        /// Searches the 18 basic gestures first, then the cached G-series list, comparing display
        /// strings exactly. Returns null if neither list contains the string.
        /// </summary>
        public IPhxKeyboardShortcut GetKeyboardShortcut(string keyboardShortcutDisplayString)
        {
            var basicShortcut = BasicShortcuts.FirstOrDefault(t => t.DisplayString == keyboardShortcutDisplayString);
            if (basicShortcut != null)
            {
                return basicShortcut;
            }
            var customShortcut = CustomShortcuts.FirstOrDefault(t => t.DisplayString == keyboardShortcutDisplayString);
            if (customShortcut != null)
            {
                return customShortcut;
            }
            return null;
        }
        /// <summary>
        /// Unregisters every recorded name, then clears the list. A later RegisterGlobalKeys starts
        /// from empty.
        /// </summary>
        public void RemoveGlobalKeys()
        {
            foreach (string name in GlobalShortcutNames)
            {
                HotkeyManager.Current.Remove(name);
            }
            GlobalShortcutNames.Clear();
        }
        public void RemoveGlobalKey(IPhxKeyboardShortcut shortcut)
        {
            if (shortcut == null)
            {
                return;
            }
            string displayString = shortcut.DisplayString;
            // List.Remove drops only the first occurrence, so a name that was recorded twice keeps
            // one entry.
            GlobalShortcutNames.Remove(displayString);
            HotkeyManager.Current.Remove(displayString);
        }
        /// <summary>
        /// Only display strings found among basic or G-series shortcuts are removed. Unknown
        /// strings are ignored.
        /// </summary>
        public void RemoveGlobalKey(string keyboardShortcutDisplayString)
        {
            IPhxKeyboardShortcut shortcut = GetKeyboardShortcut(keyboardShortcutDisplayString);
            if (shortcut != null)
            {
                RemoveGlobalKey(shortcut);
            }
        }
        /// <summary>
        /// Removing before registering makes the hotkeys match the reloaded definitions. A gesture
        /// whose definition was deleted stays unregistered.
        /// </summary>
        public void RefreshGlobalKeys()
        {
            this.RemoveGlobalKeys();
            this.RegisterGlobalKeys();
        }
        /// <summary>
        /// Only the hotkeys are removed here; the messenger registrations made in the constructor
        /// are left in place.
        /// </summary>
        public void Dispose()
        {
            RemoveGlobalKeys();
        }
        /// <summary>
        /// Application hotkeys use AppGlobalKeyHandler instead of the preset handler. With the
        /// empty list below, no hotkeys are added.
        /// </summary>
        private void RegisterAppGlobalKeys()
        {
            IList<IPhxKeyboardShortcut> appKeyboardShortcuts = GetAppGlobalKeyboardShortcuts();
            foreach (var appKeyboardShortcut in appKeyboardShortcuts)
            {
                RegisterGlobalKey(appKeyboardShortcut, AppGlobalKeyHandler);
            }
        }
        /// <summary>
        /// Wraps the NHotkey event arguments in a message, so a listener elsewhere decides what the
        /// key does.
        /// </summary>
        private void AppGlobalKeyHandler(object sender, HotkeyEventArgs e)
        {
            Messenger.Default.Send(new ApplicationGlobalKeyMessage(e));
        }
        /// <summary>
        /// Returns a new empty list on every call.
        /// </summary>
        public IList<IPhxKeyboardShortcut> GetAppGlobalKeyboardShortcuts()
        {
            var shortcuts = new List<IPhxKeyboardShortcut>();
            return shortcuts;
        }
    }
}
