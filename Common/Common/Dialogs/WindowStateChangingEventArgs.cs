using System;
using System.Windows;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// Tells the window state a window is about to take, before its animation runs.
    /// </summary>
    public class WindowStateChangingEventArgs : EventArgs
    {
        public WindowStateChangingEventArgs(WindowState newWindowState)
        {
            NewWindowState = newWindowState;
        }

        public WindowState NewWindowState { get; }
    }
}
