using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util.Keyboard;

namespace Dranetia.Phoenix.UI.Tab
{
    public class TopWindowKeyUpDownHelper : DependencyObject, ITopWindowKeyUpDownHelper
    {        
        private KeyCombination _allowedKeyUp = KeyCombination.None;

        /// <summary>
        /// The manager is resolved from the service locator on every access rather than stored
        /// once.
        /// </summary>
        private static IKeyboardShortcutManager KeyboardShortcutManager =>
            CommonServiceLocator.ServiceLocator.Current.GetInstance<IKeyboardShortcutManager>();

        public void RegisterWindow(Window window)
        {
            window.KeyDown += KeyDown;
            window.KeyUp += KeyUp;
            // Every registered window adds the same Deactivated handler again. UnregisterWindow
            // must be called once per window to remove each copy.
            Application.Current.Deactivated += Application_Deactivated;
        }

        public void UnregisterWindow(Window window)
        {
            window.KeyDown -= KeyDown;
            window.KeyUp -= KeyUp;
            Application.Current.Deactivated -= Application_Deactivated;
        }

        /// <summary>
        /// Returns true when the focused element consumes keys itself: text boxes, data grid cells,
        /// or anything flagged by KeyEventHelper. Shortcuts are then left alone.
        /// </summary>
        public static bool FocusedElementHandlesOwnKeyEvents()
        {
            // This is a WPF bug. Some controls literally do not lose focus when you tab away from their window.  
            // If we don't do this check, the key bindings will be disabled after the second time you visit any tab.
            var focusedElement = Keyboard.FocusedElement as DependencyObject;
            if (focusedElement == null)
            {
                return false;
            }

            if (focusedElement is TextBoxBase || focusedElement is DataGridCell)
            {
                return true;
            }

            return KeyEventHelper.GetHandlesOwnKeyEvents(focusedElement);
        }

        public void KeyDown(object? sender, KeyEventArgs e)
        {            
            if (FocusedElementHandlesOwnKeyEvents() || IsWindowKeyDown())
            {
                return;
            }

            // The 'System' key is actually the alt key
            var key = e.Key == Key.System
                ? e.SystemKey
                : e.Key;
            var combination = new KeyCombination(key, Keyboard.Modifiers);

            // Attempt to process the key bindings
            if (KeyboardShortcutManager.OnKeypress(combination, KeyMessageBase.KeyPressType.KeyDown))
            {
                e.Handled = true; // Mark this event as handled so that it won't trigger control in a webview window (Chrome webdriver)
                // Remembers the combination that was handled on key-down. Only its matching key-up
                // is then passed on as a shortcut.
                _allowedKeyUp = combination;
            }

            // Call up cell. If numbers are being used for anything else, check that before this
            else if (Keyboard.Modifiers == ModifierKeys.None && e.Key.IsNumberKey())
            {
                Messenger.Default.Send(new ShowCellCallUpDialogMessage(e.Key));
                e.Handled = true;
            }

            // Alt.
            else if (key == Key.LeftAlt || key == Key.RightAlt)
            {
                // A bare Alt press is forwarded so menus can react. It is not marked handled.
                Messenger.Default.Send(new GlobalKeybindingCommandMessage(new KeyGesture(key), KeyMessageBase.KeyPressType.KeyDown));
            }
        }

        public void KeyUp(object? sender, KeyEventArgs e)
        {
            if (FocusedElementHandlesOwnKeyEvents() || IsWindowKeyDown())
            {
                return;
            }

            var key = e.Key == Key.System
                ? e.SystemKey
                : e.Key;
            var combination = new KeyCombination(key, Keyboard.Modifiers);

            // This prevents lost of focus from triggering OnKeypress(combination, KeyUp)
            if (_allowedKeyUp.Equals(combination) && KeyboardShortcutManager.OnKeypress(combination, KeyMessageBase.KeyPressType.KeyUp))
            {
                e.Handled = true; // Mark this event as handled so that it won't trigger control in a webview window (Chrome webdriver)
                // Resetting here means the same key-down has to happen again before another key-up
                // counts.
                _allowedKeyUp = KeyCombination.None;
            }
            
            // Alt.
            else if (key == Key.LeftAlt || key == Key.RightAlt)
            {
                Messenger.Default.Send(new GlobalKeybindingCommandMessage(new KeyGesture(key), KeyMessageBase.KeyPressType.KeyUp));
            }
        }

        /// <summary>
        /// The windows keys are locked and not passed as keydown/keyup events, so we need to check on every keypress.
        /// </summary>
        private bool IsWindowKeyDown()
        {
            return Keyboard.IsKeyDown(Key.LWin) || Keyboard.IsKeyDown(Key.RWin);
        }

        public void Application_Deactivated(object? sender, EventArgs e)
        {
            // The window lost focus while holding alt, which leaves a menu hanging.
            // We need to send a message to close the menu.
            if (KeysDown.IsAltKeyHeldDown())
            {
                Messenger.Default.Send(new GlobalKeybindingCommandMessage(new KeyGesture(Key.LeftAlt), KeyMessageBase.KeyPressType.KeyUp));
            }
        }

    }
}
