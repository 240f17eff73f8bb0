/*
 * Tracks the stacking order of registered WPF windows in the shared WindowManagerStateInfo.Windows
 * map. A window enters with a placeholder value when monitoring starts. Every activation or state
 * change renumbers all windows by walking the Win32 top-level window list from top to bottom.
 * Higher numbers mean nearer the top, and a window is dropped along with its handlers when it
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    public class WindowZIndexComponent : IWindowZIndexComponent
    {
        private const int GW_HWNDNEXT = 2;
        /// <summary>
        /// Value a newly monitored window holds until the next refresh renumbers it.
        /// </summary>
        private const int NEW_WINDOW_ZINDEX = 999;
        private readonly WindowManagerStateInfo _stateInfo;

        public WindowZIndexComponent(WindowManagerStateInfo stateInfo)
        {
            _stateInfo = stateInfo;
        }

        public void MonitorWindowZIndexChanges(System.Windows.Window window)
        {
            _stateInfo.Windows.Add(window, NEW_WINDOW_ZINDEX);
            window.Activated += Window_Activated;
            window.StateChanged += Window_StateChanged;
            window.Closed += Window_Closed;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (sender is System.Windows.Window window)
            {
                window.Activated -= Window_Activated;
                window.StateChanged -= Window_StateChanged;
                window.Closed -= Window_Closed;
                // Unhooking all three handlers before removal keeps a closed window from being
                // referenced by this component.
                _stateInfo.Windows.Remove(window);
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            RefreshZIndexValues();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            Common.Logging.Log.Debug((sender as System.Windows.Window)?.Title ?? "");
            RefreshZIndexValues();
        }

        private void RefreshZIndexValues()
        {
            var handleToWindow = new Dictionary<IntPtr, System.Windows.Window>();
            foreach (var window in _stateInfo.Windows.Keys)
            {
                // Windows without an HwndSource yet, such as those not yet shown, keep their
                // current value.
                if (PresentationSource.FromVisual(window) is HwndSource source)
                {
                    handleToWindow.Add(source.Handle, window);
                }
            }

            // Counts down from the number of windows with handles; with three such windows, not
            // counting the main window, the topmost gets 3, then 2, then 1.
            var zIndex = handleToWindow.Count;
            // Starts at the topmost desktop child and steps down the Z order with GW_HWNDNEXT
            // until no window is left.
            IntPtr hwnd = Win32.GetTopWindow(IntPtr.Zero);
            while (hwnd != IntPtr.Zero)
            {
                if (handleToWindow.ContainsKey(hwnd))
                {
                    var window = handleToWindow[hwnd];
                    // The main window is excluded, so its value stays as registered. It uses no
                    // number, so with the main window and two others the two others get 3 and 2.
                    if (window != Application.Current.MainWindow)
                    {
                        _stateInfo.Windows[window] = zIndex--;
                    }
                }

                hwnd = Win32.GetNextWindow(hwnd, GW_HWNDNEXT);
            }
        }

        public int GetWindowCount()
        {
            return _stateInfo.Windows.Count;
        }
    }
}
