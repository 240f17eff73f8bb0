using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Client;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host.Core
{
    /// <summary>
    /// Owns the container's UI thread: Run turns the calling thread into the dispatcher thread,
    /// and plugins are created on it.
    /// </summary>
    public class PluginLoader
    {
        private readonly ILogger _logger;
        private readonly IHost _host;
        private readonly ManualResetEventSlim _dispatcherStarted = new ManualResetEventSlim();
        private Dispatcher _dispatcher;

        public PluginLoader(ILogger logger, IHost host)
        {
            _logger = logger;
            _host = host;
            new AssemblyResolver().Setup();
        }

        /// <summary>
        /// Waits until Run has started the dispatcher.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get
            {
                _dispatcherStarted.Wait();
                return _dispatcher;
            }
        }

        /// <summary>
        /// Runs the dispatcher loop on the calling thread until the dispatcher shuts down.
        /// </summary>
        public void Run()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                CreateApplication();
            }
            catch (FileNotFoundException e)
            {
                // Without WPF's presentation assemblies (Mono) only the windowless work runs.
                _logger.Warn("No WPF application in this process: " + e.Message);
            }

            _dispatcherStarted.Set();
            Dispatcher.Run();
        }

        /// <summary>
        /// Loads the plugin's assembly and creates its main class on the dispatcher thread, handing
        /// it the host.
        /// </summary>
        public PluginContainerManager LoadPlugin(PluginStartupInfo startupInfo)
        {
            _logger.Debug($"Loading {startupInfo.MainClass} from {startupInfo.FullAssemblyPath}.");
            Assembly assembly = Assembly.LoadFrom(startupInfo.FullAssemblyPath);
            Type type = assembly.GetType(startupInfo.MainClass, true);

            var plugin = Dispatcher.Invoke(() => (IPlugin)Activator.CreateInstance(type, _host));
            return new PluginContainerManager(plugin, Dispatcher);
        }

        private static void CreateApplication()
        {
            // The plugin's resources and windows need an application; it stays up until the
            // process ends.
            if (Application.Current == null)
            {
                new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            }
        }
    }
}
