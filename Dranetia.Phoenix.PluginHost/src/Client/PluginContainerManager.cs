/*
 * Hosts a plugin's WPF control, and for overlay plugins also its video overlay, inside container
 * windows parented to host-supplied handles. Every window operation is marshalled synchronously
 * onto the given dispatcher. AttachPluginToWindow must run first to create the windows.
 * SwitchWindow then closes them and rebuilds them around the same plugin elements. Window handles
 * and MarshalableWindow wrappers become available only after each window's Loaded event, which
 * also raises the matching loaded event. Login and state calls are routed to either the older
 * IOCCPlugin1 interface or IOCCPluginGeneral.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Dranetia.Phoenix.PluginHost.Client.Container;
using Dranetia.Phoenix.PluginHost.Host.Core;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public class PluginContainerManager : MarshalByRefNoCleanup
    {
        private readonly System.Windows.Threading.Dispatcher _dispatcher;
        private FrameworkElement _pluginUI;
        private FrameworkElement _pluginVideoOverlay;
        private ContainerWindow _containerWindow;
        private ContainerWindow _videoContainerWindow;
        private readonly bool _useDeprecated;
        private IntPtr _ownerWindowHandle;

        public PluginContainerManager(IPlugin plugin, System.Windows.Threading.Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;

            Plugin = plugin;
            ContainerWindowHandle = IntPtr.Zero;
            ContainerVideoWindowHandle = IntPtr.Zero;

            // Any exception from the lookup is swallowed and leaves the flag false, so the manager
            // then falls back to IOCCPluginGeneral.
            try
            {
                _useDeprecated = (ServiceProviderUtil.GetService<IOCCPlugin1>(plugin)) != null;
            }
            catch
            {
            }
        }

        public event EventHandler ContainerWindowLoaded;
        public event EventHandler ContainerWindowClosed;

        public event EventHandler ContainerVideoWindowLoaded;
        public event EventHandler ContainerVideoWindowClosed;

        public IPlugin Plugin { get; }

        /// <summary>
        /// Raw handles as received from the host; they are converted to IntPtr only inside the
        /// dispatcher work.
        /// </summary>
        public long CurrentWindowHandle { get; private set; }
        public long CurrentVideoWindowHandle { get; private set; }

        public bool HasPluginUI => _pluginUI != null;

        public IntPtr ContainerWindowHandle { get; private set; }

        public IntPtr ContainerVideoWindowHandle { get; private set; }

        public MarshalableWindow Window { get; private set; }

        public MarshalableWindow VideoWindow { get; private set; }

        public IntPtr OwnerWindowHandle
        {
            get => _ownerWindowHandle;

            private set => _ownerWindowHandle = value;
        }

        /// <summary>
        /// Handles are stored before dispatching because the internal methods read them from the
        /// properties. Invoke blocks until the window has been shown.
        /// </summary>
        public void AttachPluginToWindow(long windowHandle, long videoWindowHandle, long ownerWindowHandle)
        {
            CurrentWindowHandle = windowHandle;
            CurrentVideoWindowHandle = videoWindowHandle;
            OwnerWindowHandle = new IntPtr(ownerWindowHandle);

            _dispatcher.Invoke(() => AttachPluginToWindowInternal());

            // Only overlay plugins get a second container for the video layer.
            if (Plugin.IsOverlay)
            {
                _dispatcher.Invoke(() => AttachPluginToVideoWindowInternal());
            }
        }
        
        private void AttachPluginToWindowInternal()
        {
            var controlHandle = new IntPtr(CurrentWindowHandle);
            // The control is created once and reused across window switches; CreateControl is
            // called again only if it returned null before.
            _pluginUI = _pluginUI ?? Plugin.CreateControl();
            _containerWindow = MakeContainerWindow(_pluginUI, controlHandle);
            _containerWindow.Show();
        }

        private void AttachPluginToVideoWindowInternal()
        {
            var controlHandle = new IntPtr(CurrentVideoWindowHandle);
            // Cast directly rather than through GetService; a plugin that does not implement the
            // interface, or returns no overlay, gets no video window and no error.
            var videoOverlayPlugin = Plugin as IOCCPluginVideoOverlay;
            if (videoOverlayPlugin == null) return;
            _pluginVideoOverlay = _pluginVideoOverlay ?? videoOverlayPlugin.CreateVideoOverlay();
            if (_pluginVideoOverlay == null) return;
            _videoContainerWindow = MakeVideoContainerWindow(_pluginVideoOverlay, controlHandle);
            _videoContainerWindow.Show();
        }

        public void SetPluginLogin(string credentials)
        {
            // The service is resolved on the calling thread, and Login runs on the dispatcher; if
            // the service is missing, nothing happens.
            if (_useDeprecated)
            {
                var plugin = ServiceProviderUtil.GetService<IOCCPlugin1>(Plugin);
                _dispatcher.Invoke(() =>
                {
                    plugin?.Login(credentials);
                });
            }
            else
            {
                var plugin = ServiceProviderUtil.GetService<IOCCPluginGeneral>(Plugin);
                _dispatcher.Invoke(() =>
                {
                    plugin?.Login(credentials);
                });
            }
        }

        public void SetPluginState(string state)
        {
            // Same routing as SetPluginLogin: the older interface when the plugin provides it,
            // otherwise IOCCPluginGeneral.
            if (_useDeprecated)
            {
                var plugin = ServiceProviderUtil.GetService<IOCCPlugin1>(Plugin);
                _dispatcher.Invoke(() =>
                {
                    plugin?.SetPluginState(state);
                });
            }
            else
            {
                var plugin = ServiceProviderUtil.GetService<IOCCPluginGeneral>(Plugin);
                _dispatcher.Invoke(() =>
                {
                    plugin?.SetPluginState(state);
                });
            }
        }

        /// <summary>
        /// Requires AttachPluginToWindow to have run, because closing the old container window has
        /// no null check.
        /// </summary>
        public void SwitchWindow(long windowHandle, long videoWindowHandle)
        {
            CurrentWindowHandle = windowHandle;
            CurrentVideoWindowHandle = videoWindowHandle;

            _dispatcher.Invoke(() => SwitchWindowInternal());
        }

        public void RunApplication()
        {
            // Application.Run returns only when the application shuts down, so this Invoke holds
            // the calling thread until then.
            _dispatcher.Invoke(() => Application.Current.Run(_containerWindow));
        }

        private void SwitchWindowInternal()
        {
            // The old container is closed before a new one is built because the same plugin
            // control is moved into the new window.
            CloseContainerWindow();
            AttachPluginToWindowInternal();

            if (Plugin.IsOverlay)
            {
                CloseVideoContainerWindow();
                AttachPluginToVideoWindowInternal();
            }
        }

        private void CloseContainerWindow()
        {
            RemoveChildAndCloseContainerWindow(_containerWindow);
            ContainerWindowClosed?.Invoke(this, EventArgs.Empty);
        }

        private void CloseVideoContainerWindow()
        {
            // The field stays null for plugins that never produced a video overlay, so there is
            // nothing to close.
            if (_videoContainerWindow == null) return;
            RemoveChildAndCloseContainerWindow(_videoContainerWindow);
            // Raised only when there are subscribers, like the other events.
            ContainerVideoWindowClosed?.Invoke(this, EventArgs.Empty);
        }

        private void RemoveChildAndCloseContainerWindow(ContainerWindow window)
        {
            // The plugin control is detached first because a WPF element can have only one parent,
            // and it is reused in the next container. Only the first child is removed, the one the
            // Make methods added.
            var child = window.rootContainer.Children;
            if (child.Count > 0)
            {
                child.RemoveAt(0);
            }

            window.Close();
        }

        private ContainerWindow MakeContainerWindow(FrameworkElement pluginControl, IntPtr parentWindow)
        {
            var window = new ContainerWindow(false);
            window.rootContainer.Children.Add(pluginControl);

            // The native handle exists only once the window is loaded, so the handle, the Window
            // wrapper and the event are all set here. Until then ContainerWindowHandle keeps its
            // previous value or Zero.
            window.Loaded += (s, args) =>
            {
                ContainerWindowHandle = new WindowInteropHelper(window).Handle;
                Window = new MarshalableWindow(window, ContainerWindowHandle);

                ContainerWindowLoaded?.Invoke(this, EventArgs.Empty);
            };

            return window;
        }

        private ContainerWindow MakeVideoContainerWindow(FrameworkElement pluginControl, IntPtr parentWindow)
        {
            var window = new ContainerWindow(true);
            window.rootContainer.Children.Add(pluginControl);
            // Lets the manager react however this window gets closed, not only through
            // CloseVideoContainerWindow.
            window.Closed += ContainerVideoWindow_Closed;
            window.Loaded += (s, args) =>
            {
                ContainerVideoWindowHandle = new WindowInteropHelper(window).Handle;
                VideoWindow = new MarshalableWindow(window, ContainerVideoWindowHandle);

                ContainerVideoWindowLoaded?.Invoke(this, EventArgs.Empty);
            };

            return window;
        }
      
        private void ContainerVideoWindow_Closed(object sender, EventArgs e)
        {
            var window = (ContainerWindow)sender;
            // Unsubscribes so each window raises the event through this handler only once and
            // keeps no reference back to the manager.
            window.Closed -= ContainerVideoWindow_Closed;
            ContainerVideoWindowClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
