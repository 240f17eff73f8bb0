using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Utility
{
    public static class KeyUtility
    {
        /// <summary>
        /// The character a key types without modifiers on a US layout: letters, digits (top row and
        /// keypad) and the punctuation keys; '\0' for keys that type nothing (function, navigation...).
        /// </summary>
        public static char GetCharFromKey(Key key)
        {
            // The ranges rely on Key.A to Key.Z being consecutive: Key.C gives 'a' + 2 = 'c'.
            // Shift is not considered, so letters are always lower case.
            if (key >= Key.A && key <= Key.Z)
            {
                return (char)('a' + (key - Key.A));
            }
            // For example, Key.D7 gives '0' + 7 = '7'.
            if (key >= Key.D0 && key <= Key.D9)
            {
                return (char)('0' + (key - Key.D0));
            }
            // Keypad digits give the same characters as the top-row digits.
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                return (char)('0' + (key - Key.NumPad0));
            }

            switch (key)
            {
                case Key.Space: return ' ';
                // The keypad operator keys and their main-keyboard counterparts both map here, so
                // '-' and '.' each come from two keys.
                case Key.Multiply: return '*';
                case Key.Add: return '+';
                case Key.Subtract: return '-';
                case Key.Decimal: return '.';
                case Key.Divide: return '/';
                case Key.OemSemicolon: return ';';
                case Key.OemPlus: return '=';
                case Key.OemComma: return ',';
                case Key.OemMinus: return '-';
                case Key.OemPeriod: return '.';
                case Key.OemQuestion: return '/';
                case Key.OemTilde: return '`';
                case Key.OemOpenBrackets: return '[';
                case Key.OemPipe: return '\\';
                case Key.OemCloseBrackets: return ']';
                case Key.OemQuotes: return '\'';
                default: return '\0';
            }
        }
    }
}
