using System;
using System.Windows;
using Dranetia.Phoenix.PluginHost.Host.Core;

namespace Dranetia.Phoenix.PluginHost.Client
{
    /// <summary>
    /// Allows the container Window object to communicate with the out-of-
    /// process Window host.
    /// </summary>
    /// <remarks>
    /// Certain properties are forwarded to the plugin host.
    /// </remarks>
    public class MarshalableWindow : MarshalByRefNoCleanup
    {
        private readonly Window _window;

        /// <summary>
        /// The handle is passed in because the WPF Window cannot be relied on to supply it. Each
        /// property below reads or writes the wrapped window on the window's dispatcher thread.
        /// </summary>
        public MarshalableWindow(Window window, IntPtr windowHandle)
        {
            _window = window;
            Handle = windowHandle;
        }

        #region Properties Forwarding to Window

        /// <summary>
        /// The handle of window. As the window is an WPF element, we
        /// can't reliability fetch the handle.
        /// </summary>
        public IntPtr Handle { get; }

        public WindowState WindowState
        {
            get { return _window.Dispatcher.Invoke(() => _window.WindowState); }
            set { _window.Dispatcher.Invoke(() => _window.WindowState = value); }
        }

        public double Top
        {
            get { return _window.Dispatcher.Invoke(() => _window.Top); }
            set { _window.Dispatcher.Invoke(() => _window.Top = value); }
        }

        public double Left
        {
            get { return _window.Dispatcher.Invoke(() => _window.Left); }
            set { _window.Dispatcher.Invoke(() => _window.Left = value); }
        }

        public double Width
        {
            get { return _window.Dispatcher.Invoke(() => _window.Width); }
            set { _window.Dispatcher.Invoke(() => _window.Width = value); }
        }

        public double Height
        {
            get { return _window.Dispatcher.Invoke(() => _window.Height); }
            set { _window.Dispatcher.Invoke(() => _window.Height = value); }
        }
        #endregion
    }
}
