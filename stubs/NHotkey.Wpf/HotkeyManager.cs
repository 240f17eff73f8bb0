// Stand-in for NHotkey.Wpf's HotkeyManager: keeps the hot keys registered by name; no OS registration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace NHotkey.Wpf
{
    public class HotkeyManager
    {
        private readonly Dictionary<string, Tuple<Key, ModifierKeys, EventHandler<HotkeyEventArgs>>> _hotkeys =
            new Dictionary<string, Tuple<Key, ModifierKeys, EventHandler<HotkeyEventArgs>>>();

        public static HotkeyManager Current { get; } = new HotkeyManager();

        /// <summary>
        /// Registers the combination under the name, replacing what the name held; a combination
        /// held under another name is refused.
        /// </summary>
        public void AddOrReplace(string name, Key key, ModifierKeys modifiers, EventHandler<HotkeyEventArgs> handler)
        {
            lock (_hotkeys)
            {
                if (_hotkeys.Any(h => h.Key != name && h.Value.Item1 == key && h.Value.Item2 == modifiers))
                {
                    throw new HotkeyAlreadyRegisteredException(name);
                }
                _hotkeys[name] = Tuple.Create(key, modifiers, handler);
            }
        }

        public void Remove(string name)
        {
            lock (_hotkeys)
            {
                _hotkeys.Remove(name);
            }
        }
    }
}
