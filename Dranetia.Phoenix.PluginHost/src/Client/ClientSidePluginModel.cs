/*
 * Runs in the plugin process as the object the host calls into to load a plugin, attach it to
 * host-supplied window handles, switch those windows and capture screenshots. The constructor
 * builds a PluginAdapter, a HostAdapter that wraps the plugin-to-host IPC, and a PluginLoader
 * given the HostAdapter's Host. Load must run once before RunApplication, SwitchWindow or
 * GetScreenshot, because each of them uses the container manager that Load creates. The
 * container's window-loaded and window-closed events create and dispose position and
 * responsiveness monitors on the loader's dispatcher, and the main window's handler also creates
 * the screen capturer that GetScreenshot uses.
 */
using System;
using System.Drawing.Imaging;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Interfaces.Log;
using NodaTime;
using System.Reactive.Concurrency;
using Dranetia.Phoenix.PluginHost.Host.Core;
using Dranetia.Phoenix.PluginHost.Client.Container;
using Dranetia.Phoenix.PluginHost.Client.HostCommunication;

namespace Dranetia.Phoenix.PluginHost.Client
{
    /// <summary>
    /// Registered with client-side ipc client to be called to
    /// perform actions on the client side. Because we aren't able to
    /// reference the plugin model from the plugin host, this is dynamically
    /// loaded in the client side and registered with the ipc client. The
    /// host side ipc client can the call into this model any time that it
    /// needs to, thus allowing a communication channel to the code in the
    /// client proc, which loads the lightway UI.
    /// </summary>
    public class ClientSidePluginModel : MarshalByRefNoCleanup
    {
        private readonly ILogger _logger;
        private readonly PluginLoader _pluginLoader;
        /// <summary>
        /// Shared object: HostAdapter's services receive it in the constructor, and Load later sets
        /// its Plugin, so host-side calls reach the plugin only after Load.
        /// </summary>
        private readonly PluginAdapter _pluginAdapter;
        private readonly HostAdapter _hostAdapter;

        /// <summary>
        /// Null until Load runs; a non-null value makes a second Load throw.
        /// </summary>
        private PluginContainerManager _pluginContainerManager;
        /// <summary>
        /// These monitors and the capturer stay null until the matching window-loaded event fires;
        /// the closed handlers dispose the monitors but leave the fields set.
        /// </summary>
        private WindowPositionMonitor _positionMonitor;
        private WindowPositionMonitor _videoPositionMonitor;
        private WindowResponsivenessMonitor _responsivenessMonitor;
        private WindowResponsivenessMonitor _videoResponsivenessMonitor;
        private ScreenCapturer _screenCapturer;

        /// <summary>
        /// Construction order matters: HostAdapter needs the PluginAdapter, and PluginLoader needs
        /// HostAdapter.Host, so each object is built after the one it depends on.
        /// </summary>
        public ClientSidePluginModel(IClock clock,
                                     IScheduler scheduler,
                                     ILogger logger,
                                     IPluginClientIpc pluginToHostIpc,
                                     int parentProcessId,
                                     string id,
                                     bool isDiscoverPlugin)
        {
            _logger = logger;
            _pluginAdapter = new PluginAdapter();

            _hostAdapter = new HostAdapter(pluginToHostIpc,
                                           _pluginAdapter,
                                           clock,
                                           scheduler,
                                           parentProcessId,
                                           id,
                                           logger,
                                           isDiscoverPlugin);

            _pluginLoader = new PluginLoader(logger, _hostAdapter.Host);
        }

        /// <summary>
        /// The model for interacting with an instance of plugin host adapter.
        /// </summary>
        public IPluginAdapter PluginAdapter
        {
            get { return _pluginAdapter; }
        }

        public void Run()
        {
            _pluginLoader.Run();
        }

        public void RunApplication()
        {
            _pluginContainerManager.RunApplication();
        }

        public void Load(PluginStartupInfo startupInfo,
                         PluginInitParams initParams,
                         long windowHandle,
                         long videoWindowHandle,
                         long ownerWindowHandle)
        {
            if (_pluginContainerManager != null)
            {
                throw new InvalidOperationException("Cannot load a plugin that is already loaded.");
            }

            // The returned manager is stored before any handler is attached, so the event handlers
            // can read it when they run.
            _pluginContainerManager = _pluginLoader.LoadPlugin(startupInfo);

            // Handlers are subscribed before AttachPluginToWindow runs further down.
            _pluginContainerManager.ContainerWindowLoaded += _pluginContainerManager_ContainerWindowLoaded;
            _pluginContainerManager.ContainerWindowClosed += _pluginContainerManager_ContainerWindowClosed;
            _pluginContainerManager.ContainerVideoWindowLoaded += _pluginContainerManager_ContainerVideoWindowLoaded;
            _pluginContainerManager.ContainerVideoWindowClosed += _pluginContainerManager_ContainerVideoWindowClosed;

            // Expose the plugin control to the model
            _pluginAdapter.Plugin = _pluginContainerManager.Plugin;

            // Credentials are passed only when the plugin exposes General and it reports
            // RequiresCredentials; a null General counts as false, and a null or empty credential
            // string is skipped.
            if ((_pluginAdapter.General?.RequiresCredentials ?? false) &&
                !string.IsNullOrEmpty(initParams.loginCredentials))
            {
                _pluginContainerManager.SetPluginLogin(initParams.loginCredentials);
            }

            // A null or empty saved state leaves the plugin's state untouched.
            if (!string.IsNullOrEmpty(initParams.savedState))
            {
                _pluginContainerManager.SetPluginState(initParams.savedState);
            }

            _logger.Debug("Created plugin control");

            // Add the root (plugin) to the window (host) 
            _pluginContainerManager.AttachPluginToWindow(
                windowHandle,
                videoWindowHandle,
                ownerWindowHandle);

            // Runs after the plugin is attached: it starts the host's dimension-change stream that
            // the position monitors consume and marks the overlay ready for notifications.
            _hostAdapter.Load();

            _logger.Debug("Attached plugin control to host window.");
        }

        /// <summary>
        /// Throws when Load has not run or the plugin has no UI; otherwise it switches only when at
        /// least one handle differs from the current one.
        /// </summary>
        public void SwitchWindow(long windowHandle, long videoWindowHandle)
        {
            if (!(_pluginContainerManager?.HasPluginUI ?? false))
            {
                throw new InvalidOperationException("Cannot switch window for plugin that has not loaded UI.");
            }

            // Example: with current handles (10, 20), a call with (10, 20) returns at once, while
            // (10, 30) goes on to switch both.
            if (windowHandle == _pluginContainerManager.CurrentWindowHandle &&
                videoWindowHandle == _pluginContainerManager.CurrentVideoWindowHandle)
            {
                return;
            }

            _pluginContainerManager.SwitchWindow(windowHandle, videoWindowHandle);
        }

        /// <summary>
        /// Provides a screenshot of the container, not including anything in the video window.
        /// </summary>
        /// <returns>The screenshot as a byte array</returns>
        public byte[] GetScreenshot()
        {
            // Runs on the loader's dispatcher so the window is read on its own thread; the sizes
            // are cast to int, truncating 800.7 to 800, and the result is null while the capturer
            // has not yet been created.
            return _pluginLoader.Dispatcher.Invoke<byte[]>(() =>
            {
                int width = (int)_pluginContainerManager.Window.Width;
                int height = (int)_pluginContainerManager.Window.Height;
                return _screenCapturer?.GetScreenshot(width, height);
            });
        }

        #region Event Handlers

        private void _pluginContainerManager_ContainerWindowLoaded(object sender, EventArgs e)
        {
            // Invoked on the loader's dispatcher so DispatcherScheduler.Current is that
            // dispatcher's scheduler when the position monitor is built.
            _pluginLoader.Dispatcher.Invoke(() =>
            {
                IntPtr windowHandle = new IntPtr(_pluginContainerManager.CurrentWindowHandle);

                // The position monitor gets the owner handle and the host's DimensionChanges
                // stream alongside the window and its handle.
                _positionMonitor = new WindowPositionMonitor(
                    _pluginContainerManager.Window, 
                    windowHandle,
                    _pluginContainerManager.OwnerWindowHandle,
                    DispatcherScheduler.Current,
                    _logger,
                    _hostAdapter.DimensionChanges);

                _responsivenessMonitor = new WindowResponsivenessMonitor(_pluginContainerManager.ContainerWindowHandle, _logger);
                // Only the main window gets a capturer, which is why screenshots leave out the
                // video window.
                _screenCapturer = new ScreenCapturer(windowHandle);
            });
        }

        /// <summary>
        /// Disposes the responsiveness monitor and then the position monitor; any exception is
        /// logged as a warning and not rethrown.
        /// </summary>
        private void _pluginContainerManager_ContainerWindowClosed(object sender, EventArgs e)
        {
            try
            {
                if (_responsivenessMonitor != null)
                {
                    _responsivenessMonitor.Dispose();
                }

                if (_positionMonitor != null)
                {
                    _positionMonitor.Dispose();
                }
            }
            catch
            {
                _logger.Warn("Failed to clean up monitors.");
            }
        }

        /// <summary>
        /// Video-window counterpart of the main-window handler; it creates the same two monitors
        /// but no screen capturer.
        /// </summary>
        private void _pluginContainerManager_ContainerVideoWindowLoaded(object sender, EventArgs e)
        {
            _pluginLoader.Dispatcher.Invoke(() =>
            {
                IntPtr windowHandle = new IntPtr(_pluginContainerManager.CurrentVideoWindowHandle);

                _videoPositionMonitor = new WindowPositionMonitor(_pluginContainerManager.VideoWindow,
                    windowHandle,
                    _pluginContainerManager.OwnerWindowHandle,
                    DispatcherScheduler.Current,
                    _logger,
                    _hostAdapter.DimensionChanges);

                _videoResponsivenessMonitor = new WindowResponsivenessMonitor(_pluginContainerManager.ContainerVideoWindowHandle, _logger);
            });
        }

        /// <summary>
        /// Same cleanup as the main-window closed handler, applied to the video monitors.
        /// </summary>
        private void _pluginContainerManager_ContainerVideoWindowClosed(object sender, EventArgs e)
        {
            try
            {
                if (_videoResponsivenessMonitor != null)
                {
                    _videoResponsivenessMonitor.Dispose();
                }

                if (_videoPositionMonitor != null)
                {
                    _videoPositionMonitor.Dispose();
                }
            }
            catch
            {
                _logger.Warn("Failed to clean up monitors.");
            }
        }
        #endregion
    }
}
