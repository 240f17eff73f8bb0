// Stand-in for NHotkey's HotkeyEventArgs: the name of the hot key that was pressed.
using System;

namespace NHotkey
{
    public class HotkeyEventArgs : EventArgs
    {
        public HotkeyEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
