using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Events;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Services.Keyboard;

namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// Interaction logic for ShortcutBindingsView.xaml
    /// </summary>
    public partial class ShortcutBindingsView : UserControl
    {
        private static readonly DependencyProperty ShortcutBindingKeysCommandProperty = DependencyProperty.Register(
            nameof(ShortcutBindingKeysCommand), typeof(ICommand), typeof(ShortcutBindingsView), new PropertyMetadata(null));

        private static readonly DependencyProperty UnsavedChangesCommandProperty = DependencyProperty.Register(
            nameof(UnsavedChangesCommand), typeof(ICommand), typeof(ShortcutBindingsView), new PropertyMetadata(null));

        /// <summary>
        /// Event fired when the component's saved state changes.
        /// </summary>
        public event EventHandler<EventArgs<bool>> SavedStateChanged;

        static ShortcutBindingsView()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutBindingsView"/> class.
        /// </summary>
        public ShortcutBindingsView()
        {
            InitializeComponent();
            // Preview events are used so the key and mouse input reach this control before the
            // grid or its cells handle it.
            PreviewKeyDown += OnPreviewKeyDown;
            PreviewKeyUp += OnPreviewKeyUp;
            PreviewMouseDown += OnPreviewMouseButtonDown;
            PreviewLostKeyboardFocus += OnLostKeyboardFocus;
        }

        /// <summary>
        /// Gets or sets the command used to bind keys.
        /// </summary>
        public ICommand ShortcutBindingKeysCommand
        {
            get { return (ICommand)GetValue(ShortcutBindingKeysCommandProperty); }
            set { SetValue(ShortcutBindingKeysCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command used to notify unsaved changes.
        /// </summary>
        public ICommand UnsavedChangesCommand
        {
            get { return (ICommand)GetValue(UnsavedChangesCommandProperty); }
            set { SetValue(UnsavedChangesCommandProperty, value); }
        }

        /// <summary>
        /// Gets the <see cref="ShortcutBindingsViewModel"/> shortcuts
        /// </summary>
        private ShortcutBindingsViewModel ViewModel
        {
            get
            {
                // DataContext may only be read on the UI thread, so the read is marshalled when
                // called from another thread.
                return Dispatcher.DispatchIfNeeded(() => DataContext as ShortcutBindingsViewModel);
            }
        }

        /// <summary>
        /// Gets or sets if the a key binding is currently being entered
        /// </summary>
        private bool IsShortcutKeyInputMode { get; set; }

        /// <summary>
        /// Gets or sets the last entered KeyCombination
        /// </summary>
        private KeyCombination KeyCombo { get; set; }

        /// <summary>
        /// Gets if current user/role has modify permission for the data grid
        /// </summary>
        private bool HasModifyPermission => ViewModel?.HasModifyPermission ?? true; // Fail open, just in case

        /// <summary>
        /// Gets if the view has uncommited changes
        /// </summary>
        private bool IsDirty => ViewModel?.IsDirty ?? false;

        /// <summary>
        /// Gets if the mouse is over the dialog.
        /// </summary>
        /// <returns><b>true</b> if the mouse is over the dialog; otherwise <b>false</b>.</returns>
        private bool IsMouseOverDialog => this.FindVisualParent<DialogWindow>()?.IsMouseOver ?? false;

        /// <summary>
        /// Handle keyboard keys releases (note only capturing the last key-down for the combination)
        /// </summary>
        /// <param name="sender">UI element that provided the event</param>
        /// <param name="e">preview key down event args</param>
        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Check for key released in the filter box, we don't want to grab it
            if (e.OriginalSource == shortcutsFilterText)
            {
                return;
            }

            // The combination is committed only after all modifiers are released, so Ctrl+Shift+K
            // is recorded as a whole rather than at the first key-up.
            if (IsShortcutKeyInputMode
                && Keyboard.Modifiers == ModifierKeys.None
                && KeyCombo != null)
            {
                ShortcutBindingKeysCommand?.Execute(KeyCombo);
                KeyCombo = null;
                IsShortcutKeyInputMode = false;

                if (shortcutsDataGrid.SelectedItem is ShortcutBindingsModel selectedItem)
                {
                    selectedItem.IsShortcutKeyInputMode = false; // Clear mode on selected shortcut
                    // Deselecting ends capture until the user clicks a row again.
                    shortcutsDataGrid.SelectedItem = null; // Deselect to remove the empty row added when grid was updated
                }
            }

            // Every key-up outside the filter box is swallowed, including when no capture is
            // committed.
            e.Handled = true;
        }

        /// <summary>
        /// Handle mouse button going down anywhere on the control (note capturing the entire mouse action)
        /// </summary>
        /// <param name="sender">UI element that provided the event</param>
        /// <param name="e">preview mouse button down event args</param>
        private void OnPreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Only input-mode the row if user clicks on it.
            if (shortcutsDataGrid.SelectedItem is ShortcutBindingsModel selectedItem)
            {
                // Mouse button down over the grid enables shortcut key input mode
                IsShortcutKeyInputMode = shortcutsDataGrid.IsMouseOver && HasModifyPermission;
                // A click outside the grid, or without permission, turns input mode off and clears
                // the selection.
                selectedItem.IsShortcutKeyInputMode = IsShortcutKeyInputMode;

                if (IsShortcutKeyInputMode)
                {
                    // Focus is requested through the dispatcher so key events are routed to this
                    // control after the click has been processed.
                    TryKeyboardFocus().RunAsync();
                }
                else
                {
                    shortcutsDataGrid.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Handle keyboard key press (note only capturing the last key-down for the combination)
        /// </summary>
        /// <param name="sender">UI element that provided the event</param>
        /// <param name="e">preview key down event args</param>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Check for key pressed in the filter box, we don't want to grab it
            if (e.OriginalSource == shortcutsFilterText)
            {
                return;
            }

            // With no row selected, keys are not recorded into KeyCombo.
            if (shortcutsDataGrid.SelectedItem is ShortcutBindingsModel selectedItem)
            {
                // Key down only captured if there is:
                if (!selectedItem.IsShortcutKeyInputMode // Row not in input mode
                    || !HasModifyPermission) // No permission to modify
                {
                    e.Handled = true; // Capture but ignore the key press
                    return;
                }
            }
            else
            {
                return;
            }

            IsShortcutKeyInputMode = true;

            // With Alt held, WPF reports Key.System and puts the real key in SystemKey.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;

            // Modifier keys alone never form a combination; they are read from Keyboard.Modifiers
            // when the next key goes down.
            if (!key.IsModifierKey())
            {
                KeyCombo = new KeyCombination(key, Keyboard.Modifiers);
            }

            e.Handled = true;
        }

        private void OnSavedStateChanged()
        {
            SavedStateChanged?.Invoke(this, new EventArgs<bool>(IsDirty));
        }

        private void IsDirtyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnSavedStateChanged();
        }

        /// <summary>
        /// Force the UI element to take top level KB focus (not wait to scroll to bottom of command stack)
        /// </summary>
        /// <returns> Task (for await call) </returns>
        private async Task TryKeyboardFocus()
        {
            await Dispatcher.InvokeAsync(() => Keyboard.Focus(this));
        }

        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            string buttonName = (e?.NewFocus as Button)?.Name ?? string.Empty;

            // These window buttons are compared by name, so focus moving to them does not trigger
            // the unsaved-changes prompt.
            bool isClickingOnMinMaxRestore = buttonName.Equals("minimizeButton") || buttonName.Equals("maximizeButton") || buttonName.Equals("restoreButton");

            // Focus is pulled back only when there are unsaved edits and the mouse is over the
            // dialog but outside this view, so the user is warned before leaving the page.
            if (IsDirty && !this.IsMouseOver && IsMouseOverDialog && !isClickingOnMinMaxRestore)
            {
                TryKeyboardFocus().RunAsync();
                UnsavedChangesCommand?.Execute(null);
                e.Handled = true;
            }
        }
    }
}
