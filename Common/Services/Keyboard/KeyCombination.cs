using System;
using System.Windows.Input;

namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// A key with its modifier keys, e.g. Ctrl+Right.
    /// </summary>
    public struct KeyCombination : IEquatable<KeyCombination>
    {
        public static readonly KeyCombination None = new KeyCombination(Key.None, ModifierKeys.None);

        public KeyCombination(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public Key Key { get; }

        public ModifierKeys Modifiers { get; }

        /// <summary>
        /// Reads "Ctrl+Shift+Right" style text; None when it names no key.
        /// </summary>
        public static KeyCombination Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return None;
            }
            var modifiers = ModifierKeys.None;
            var key = Key.None;
            foreach (string part in text.Split('+'))
            {
                string token = part.Trim();
                switch (token.ToLowerInvariant())
                {
                    case "ctrl":
                    case "control":
                        modifiers |= ModifierKeys.Control;
                        break;
                    case "alt":
                        modifiers |= ModifierKeys.Alt;
                        break;
                    case "shift":
                        modifiers |= ModifierKeys.Shift;
                        break;
                    case "win":
                    case "windows":
                        modifiers |= ModifierKeys.Windows;
                        break;
                    default:
                        if (!Enum.TryParse(token, true, out key))
                        {
                            return None;
                        }
                        break;
                }
            }
            return key == Key.None ? None : new KeyCombination(key, modifiers);
        }

        public bool Equals(KeyCombination other)
        {
            return Key == other.Key && Modifiers == other.Modifiers;
        }

        public override bool Equals(object obj)
        {
            return obj is KeyCombination other && Equals(other);
        }

        public override int GetHashCode()
        {
            return ((int)Key * 16) ^ (int)Modifiers;
        }

        public override string ToString()
        {
            return Modifiers == ModifierKeys.None ? Key.ToString() : Modifiers.ToString().Replace(", ", "+") + "+" + Key;
        }
    }
}
