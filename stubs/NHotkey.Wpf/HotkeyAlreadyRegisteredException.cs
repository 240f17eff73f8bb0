// Stand-in for NHotkey's HotkeyAlreadyRegisteredException: the key combination is held under another name.
using System;

namespace NHotkey
{
    public class HotkeyAlreadyRegisteredException : Exception
    {
        public HotkeyAlreadyRegisteredException(string name)
            : base("The hot key " + name + " is already registered.")
        {
        }
    }
}
