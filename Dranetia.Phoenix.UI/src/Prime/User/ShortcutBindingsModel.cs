using System;
using System.Windows.Input;

using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Utility;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Util.Keyboard;

namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// View model for shortcut binding. This has properties for a new binding and the original/default binding so the
    /// UI can provide undo or restore to defaults functionality. This also has a property to indicate whether this
    /// binding is in input mode.
    /// </summary>
    public class ShortcutBindingsModel : NotifyPropertyChangedBase
    {
        private PhoenixAction _id;
        private KeyCombination _currentBinding;
        private KeyCombination _originalBinding;
        private KeyCombination _defaultBinding;
        private bool _isShortcutKeyInputMode;

        /// <summary>
        /// Gets or sets a value indicating whether key input is currently captured for this row.
        /// </summary>
        public bool IsShortcutKeyInputMode
        {
            get
            {
                return _isShortcutKeyInputMode;
            }
            set
            {
                Set(ref _isShortcutKeyInputMode, value, nameof(IsShortcutKeyInputMode));
            }
        }

        /// <summary>
        /// Gets or sets the identifier of the action associated with this binding.
        /// </summary>
        public PhoenixAction Id
        {
            get
            {
                return _id;
            }

            set
            {
                Set(ref _id, value, nameof(Id));
            }
        }

        /// <summary>
        /// Gets or sets the current KeyCombination (Modifiers + Key) binding.
        /// </summary>
        public KeyCombination CurrentBinding
        {
            get
            {
                // A null binding reads as KeyCombination.None, so comparisons and display never
                // see null from this getter.
                return _currentBinding ?? KeyCombination.None;
            }

            set
            {
                // Dependent properties are raised only when the value actually changed, so
                // Modifiers, Key, KeyDisplay, IsDirty and IsEqualToDefault stay in step with
                // CurrentBinding.
                if (Set(ref _currentBinding, value, nameof(CurrentBinding)))
                {
                    NotifyPropertyChanged(nameof(Modifiers));
                    NotifyPropertyChanged(nameof(Key));
                    NotifyPropertyChanged(nameof(KeyDisplay));
                    NotifyPropertyChanged(nameof(IsDirty));
                    NotifyPropertyChanged(nameof(IsEqualToDefault));
                }
            }
        }

        /// <summary>
        /// Gets or sets the original key binding the first time this was read from the configuration.
        /// This is used to determine the IsDirty flag.
        /// </summary>
        public KeyCombination OriginalBinding
        {
            get
            {
                return _originalBinding ?? KeyCombination.None;
            }

            set
            {
                if (Set(ref _originalBinding, value, nameof(OriginalBinding)))
                {
                    NotifyPropertyChanged(nameof(IsDirty));
                    NotifyPropertyChanged(nameof(IsEqualToDefault));
                }
            }
        }

        /// <summary>
        /// Gets or sets the default KeyCombination (Modifiers + Key) binding.
        /// </summary>
        public KeyCombination DefaultBinding
        {
            get
            {
                return _defaultBinding ?? KeyCombination.None;
            }

            private set
            {
                Set(ref _defaultBinding, value, nameof(DefaultBinding));
            }
        }

        /// <summary>
        /// Gets the current binding's modifiers.
        /// </summary>
        public ModifierKeys Modifiers
        {
            get
            {
                return CurrentBinding?.Modifiers ?? ModifierKeys.None;
            }
        }

        /// <summary>
        /// Gets the current binding's key.
        /// </summary>
        public Key Key
        {
            get
            {
                return CurrentBinding?.Key ?? Key.None;
            }
        }

        /// <summary>
        /// Gets the string equivalent of the current binding.
        /// </summary>
        public string KeyDisplay
        {
            get
            {
                return ToDisplayString(Key, Modifiers);
            }
        }

        /// <summary>
        /// Gets the user-friendly category name of the shortcut.
        /// </summary>
        public string GroupName
        {
            get
            {
                return GetGroupName();
            }
        }

        private ShortcutBindingsModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <seealso cref="ShortcutBindingsModel" /> class.
        /// </summary>
        /// <param name="id">The identifier of the action associated with this binding.</param>
        /// <param name="currentBinding">The current key binding.</param>
        /// <param name="defaultBinding">The default key binding.</param>
        public ShortcutBindingsModel(PhoenixAction id, KeyCombination currentBinding, KeyCombination defaultBinding)
        {
            // OriginalBinding is seeded with the same value as CurrentBinding, so a freshly built
            // row starts with IsDirty false.
            Id = id;
            CurrentBinding = currentBinding;
            OriginalBinding = currentBinding;
            DefaultBinding = defaultBinding;
        }

        /// <summary>
        /// Gets a value indicating whether the current value has changed since last saving [or creation].
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // If CurrentBinding were null, the fallback compares references; with the getters
                // above it is never null, so Equals decides.
                return !(CurrentBinding?.Equals(OriginalBinding) ?? CurrentBinding == OriginalBinding);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current value is equal to the default value.
        /// </summary>
        public bool IsEqualToDefault
        {
            get
            {
                // Same comparison as IsDirty, but against the default; RestoreToDefault makes this
                // true.
                return CurrentBinding?.Equals(DefaultBinding) ?? CurrentBinding == DefaultBinding;
            }
        }

        /// <summary>
        /// Reverts current value to the last saved value [or creation]
        /// </summary>
        public void RestoreToOriginal()
        {
            // Setting through the property raises IsDirty, so undo clears the dirty flag in the
            // UI.
            CurrentBinding = OriginalBinding;
        }

        /// <summary>
        /// Restore current value to default
        /// </summary>
        public void RestoreToDefault()
        {
            CurrentBinding = DefaultBinding;
        }

        /// <summary>
        /// Get the string representation of a KeyCombination.
        /// </summary>
        /// <param name="keyCombo">The key/modifiers combination to convert.</param>
        /// <returns>The string representation.</returns>
        public static string ToDisplayString(KeyCombination keyCombo)
        {
            if (keyCombo == null)
            {
                return string.Empty;
            }

            return ToDisplayString(keyCombo.Key, keyCombo.Modifiers);
        }

        /// <summary>
        /// Get the string representation of a key and modifiers combination.
        /// </summary>
        /// <param name="key">The key of the combination.</param>
        /// <param name="modifiers">The modifiers for the combination.</param>
        /// <returns>The string representation.</returns>
        public static string ToDisplayString(Key key, ModifierKeys modifiers)
        {
            // Order is fixed as Ctrl, Alt, Shift, then the key; for example Ctrl+Shift+A gives
            // "Ctrl + Shift + A" using the localized modifier texts.
            string displayString = string.Empty; // Key's are listed in display order as follows: CTRL, ALT, SHIFT, then other keys

            string tempKeyDescription;
            int descriptionCount = 0;
            if ((modifiers & ModifierKeys.Control) != 0)
            {
                tempKeyDescription = PhoenixStrings.CtrlKeyText;

                // The post-increment puts " + " before every part except the first.
                displayString += descriptionCount++ > 0 ? " + " + tempKeyDescription : tempKeyDescription ?? string.Empty;
            }

            if ((modifiers & ModifierKeys.Alt) != 0)
            {
                tempKeyDescription = PhoenixStrings.AltKeyText;

                displayString += descriptionCount++ > 0 ? " + " + tempKeyDescription : tempKeyDescription ?? string.Empty;
            }

            if ((modifiers & ModifierKeys.Shift) != 0)
            {
                tempKeyDescription = PhoenixStrings.ShiftKeyText;

                displayString += descriptionCount++ > 0 ? " + " + tempKeyDescription : tempKeyDescription ?? string.Empty; ;
            }

            // Override strings take priority; Key.None maps to an empty string, so a modifier-only
            // combination ends with a trailing " + ".
            tempKeyDescription = KeyDisplayOverride(key); // Some specialized display strings

            if (tempKeyDescription == null)
            {
                char keyChar = KeyUtility.GetCharFromKey(key); // Most Key's produce a letter or symbol for display

                // Only printable characters are shown; otherwise the enum name is used, e.g. F5
                // gives "F5".
                if (char.IsLetterOrDigit(keyChar) || char.IsPunctuation(keyChar) || char.IsSymbol(keyChar))
                {
                    tempKeyDescription = char.ToUpperInvariant(keyChar).ToString(); // Don't show unicode symbols unless Windows' ToUnicode(...) mapped it
                }
                else
                {
                    tempKeyDescription = key.ToString(); // Most function/navigation keys produce a definitive Key.ToString()
                }
            }

            // Keypad keys get a prefix so that, for example, NumPad 5 is told apart from the
            // top-row 5.
            if (KeysDown.IsKeyPadKey(key))
            {
                tempKeyDescription = PhoenixStrings.ShortcutKeyNumPad + " " + tempKeyDescription;
            }

            displayString += descriptionCount++ > 0 ? " + " + tempKeyDescription : tempKeyDescription ?? string.Empty;

            return displayString;
        }

        /// <summary>
        /// Gets a user-friendly string representation of the key and its modifiers.
        /// Override it for custom display strings.
        /// </summary>
        /// <returns>A shortcut key combination string.</returns>
        public override string ToString()
        {
            return ToDisplayString(Key, Modifiers);
        }

        private static string KeyDisplayOverride(Key key)
        {
            switch (key)
            {
                case Key.Next:
                    {
                        return PhoenixStrings.ShortcutKeyPageDown;
                    }

                case Key.Prior:
                    {
                        return PhoenixStrings.ShortcutKeyPageUp;
                    }

                case Key.Return:
                    {
                        return PhoenixStrings.ShortcutKeyEnter;
                    }

                case Key.Capital:
                    {
                        return PhoenixStrings.ShortcutKeyCapsLock;
                    }

                case Key.OemPlus:
                    {
                        return PhoenixStrings.ShortcutKeyPlus;
                    }

                case Key.OemMinus:
                    {
                        return PhoenixStrings.ShortcutKeyMinus;
                    }

                case Key.None:
                    {
                        return string.Empty;
                    }

                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Gets the group name.
        /// </summary>
        /// <returns>Group name</returns>
        private string GetGroupName()
        {
            // Any action not listed here falls into the General group.
            switch (this.Id)
            {
                case PhoenixAction.MoveTiltUp:
                case PhoenixAction.MoveTiltDown:
                case PhoenixAction.MovePanLeft:
                case PhoenixAction.MovePanRight:
                case PhoenixAction.CameraSpeed25:
                case PhoenixAction.CameraSpeed50:
                case PhoenixAction.CameraSpeed75:
                    return PhoenixStrings.PhoenixActionGroupNamePtzMode;
                case PhoenixAction.NewPTZActivityLevel:
                case PhoenixAction.ToggleDwellMode:
                case PhoenixAction.ToggleAutoPan:
                case PhoenixAction.ToggleCancelIdleAutomation:
                case PhoenixAction.GoToLive:
                     return PhoenixStrings.PhoenixActionGroupNameMiscellaneous;
                case PhoenixAction.ReversePlay:
                case PhoenixAction.ForwardPlay:
                case PhoenixAction.Pause:
                case PhoenixAction.RewindHalfSpeed:
                case PhoenixAction.FastForwardHalfSpeed:
                case PhoenixAction.RewindQuarterSpeed:
                    return PhoenixStrings.PhoenixActionGroupNamePlaybackMode;
                default:
                    return PhoenixStrings.PhoenixActionGroupNameGeneral;
            }
      }
    }
}
