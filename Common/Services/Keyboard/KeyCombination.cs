using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// A key with its modifier keys, e.g. Ctrl+Right.
    /// </summary>
    public sealed class KeyCombination : IEquatable<KeyCombination>
    {
        /// <summary>
        /// Key.None with no modifiers; Parse, FromKeyList and ToKeyList treat any Key.None as no
        /// binding.
        /// </summary>
        public static readonly KeyCombination None = new KeyCombination(Key.None, ModifierKeys.None);

        public KeyCombination(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public Key Key { get; }

        public ModifierKeys Modifiers { get; }

        /// <summary>
        /// The text shown to the user, e.g. "Control+Right".
        /// </summary>
        public string DisplayString => ToString();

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
            // Part order does not matter, so "Shift+Ctrl+Right" equals "Ctrl+Shift+Right"; a
            // second key name replaces the first.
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
                        // Key names match without regard to case; one unknown name makes the whole
                        // text None, not a partial combination.
                        if (!Enum.TryParse(token, true, out key))
                        {
                            return None;
                        }
                        break;
                }
            }
            // Modifiers alone, e.g. "Ctrl+Shift", name no key and give None.
            return key == Key.None ? None : new KeyCombination(key, modifiers);
        }

        /// <summary>
        /// Reads the stored form, the key names in order, e.g. ["Control", "Right"]; None when it names no key.
        /// </summary>
        public static KeyCombination FromKeyList(IEnumerable<string> keys)
        {
            return keys == null ? None : Parse(string.Join("+", keys));
        }

        /// <summary>
        /// The stored form: the modifier keys, then the key, e.g. ["Control", "Shift", "Right"];
        /// empty for None.
        /// </summary>
        public List<string> ToKeyList()
        {
            var keys = new List<string>();
            if (Key == Key.None)
            {
                return keys;
            }
            // A fixed order keeps the stored form stable, e.g. Shift and Control give ["Control",
            // "Shift", "Right"]. Every name here is one Parse accepts, so FromKeyList reads it
            // back to an equal value.
            foreach (ModifierKeys modifier in new[] { ModifierKeys.Control, ModifierKeys.Alt, ModifierKeys.Shift, ModifierKeys.Windows })
            {
                if ((Modifiers & modifier) != 0)
                {
                    keys.Add(modifier.ToString());
                }
            }
            keys.Add(Key.ToString());
            return keys;
        }

        public bool Equals(KeyCombination other)
        {
            return !ReferenceEquals(other, null) && Key == other.Key && Modifiers == other.Modifiers;
        }

        public static bool operator ==(KeyCombination left, KeyCombination right)
        {
            // Two nulls are equal; null and a value are not.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(KeyCombination left, KeyCombination right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is KeyCombination other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Multiplying by 16 leaves the low four bits to the modifier flags (Alt 1, Control 2,
            // Shift 4, Windows 8), e.g. key value k with Control and Shift hashes to k * 16 ^ 6.
            return ((int)Key * 16) ^ (int)Modifiers;
        }

        public override string ToString()
        {
            // Flag names come joined by ", " in value order, so Control with Alt becomes
            // "Alt+Control+Right", which Parse reads back.
            return Modifiers == ModifierKeys.None ? Key.ToString() : Modifiers.ToString().Replace(", ", "+") + "+" + Key;
        }
    }
}
