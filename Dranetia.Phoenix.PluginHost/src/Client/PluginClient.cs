/*
 * Runs the plugin-side process: it reaches the host over gRPC on the port given on the command
 * line, serves the host's calls through its own gRPC server, optionally scans for plugins, and
 * runs the plugin model on an STA UI thread. The constructor builds the collaborators and sets the
 * WPF render mode. Run then takes fixed steps: start the UI thread, announce this process and its
 * callback port to the host, start watching the parent process, discover if asked, and wait for
 * the UI thread to end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Reactive.Concurrency;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Networking;
using Dranetia.Phoenix.Common.Processes;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host.ClientCommunication;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using NodaTime;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public class PluginClient
    {
        private readonly CommandLineOptions _options;
        private readonly ILogger _logger;
        /// <summary>
        /// Completed only by DoDiscovery. PluginServiceImpl awaits its task before streaming
        /// detections, so a detection request that arrives earlier waits for the scan to finish.
        /// </summary>
        private readonly TaskCompletionSource<IList<PluginStartUpInfo>> _discoveryCompletionSource;
        private readonly PluginClientIpc _ipc;
        private readonly ClientSidePluginModel _pluginModel;
        private readonly PluginServiceImpl _pluginService;
        private readonly Thread _uiThread;
        private readonly ProcessExitMonitor _processExitMonitor;

        public PluginClient(CommandLineOptions options)
        {
            _logger = new ConsoleLogger();
            _options = options;
            _discoveryCompletionSource = new TaskCompletionSource<IList<PluginStartUpInfo>>();
            var backgroundThread = new NewBackgroundThreadScheduler(nameof(PluginClient));

            // The monitor is given the parent process in Run. Its callback kills this process
            // outright rather than shutting it down in order.
            _processExitMonitor = new ProcessExitMonitor(() => Process.GetCurrentProcess().Kill(), backgroundThread);
            _logger.Debug($"Starting client. Going to connect to host on port {_options.Port}.");
            _ipc = new PluginClientIpc(_options.Port);

            // Suppresses the Windows fault dialog, so a crashing plugin process ends instead of
            // waiting on a message box.
            Win32.SetErrorMode(ErrorModes.SEM_NOGPFAULTERRORBOX);

            _pluginModel = new ClientSidePluginModel(
                SystemClock.Instance,
                backgroundThread,
                _logger,
                _ipc,
                options.ParentPid,
                options.ID,
                options.Discover);

            // Built before OnStartup runs, because its constructor already picks the callback port
            // and starts listening, and OnStartup sends that port to the host.
            _pluginService = new PluginServiceImpl(_discoveryCompletionSource.Task, _pluginModel, _logger);

            // WPF needs a single-threaded apartment, and the apartment state must be set before
            // Start. As a background thread it does not keep the process alive by itself, which is
            // why Run joins it.
            _uiThread = new Thread(RunUIThread);
            _uiThread.IsBackground = true;
            _uiThread.SetApartmentState(ApartmentState.STA);
            _uiThread.Name = "UI";

            try
            {
                SetRenderMode(options.UseHardwareRendering);
            }
            catch (System.IO.FileNotFoundException e)
            {
                // Without WPF's presentation assemblies (Mono) there is nothing to render.
                _logger.Warn("No WPF rendering in this process: " + e.Message);
            }
        }

        /// <summary>
        /// The presentation types are referenced only in this method. A missing WPF assembly
        /// therefore fails when this method is first called, where the constructor's catch can
        /// handle it, instead of inside the constructor's own body.
        /// </summary>
        private void SetRenderMode(bool useHardwareRendering)
        {
            if (useHardwareRendering)
            {
                _logger.Debug("Using default rendering.");
                System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.Default;
            }
            else
            {
                _logger.Debug("Using software rendering.");
                System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
        }

        private bool Is64Bit => IntPtr.Size == 8;

        public void Run()
        {
            if (_options.BreakOnStart)
            {
                Debugger.Break();
            }

            _uiThread.Start();

            OnStartup();
            _processExitMonitor.Start(new ProcessWrapper(Process.GetProcessById(_options.ParentPid)));

            if (_options.Discover)
            {
                DoDiscovery();
            }

            _uiThread.Join();
        }

        private void OnStartup()
        {
            var request = new OnPluginStartedRequest
            {
                ClientPort = _pluginService.HostToClientServerPort
            };
            var metadata = new Grpc.Core.Metadata { { "id", _options.ID } };
            _ipc.LifeCycleService.OnPluginStarted(request, metadata).ThrowIfFailed();
        }

        private void DoDiscovery()
        {
            var discoverer = new PluginDiscoverer(_logger);
            var architectures = new HashSet<ProcessorArchitecture>();

            // A 64-bit process accepts AnyCPU (MSIL) and x64 assemblies, while a 32-bit process
            // accepts only x86 ones. As a result, AnyCPU plugins are reported only by a 64-bit
            // scan.
            if (Is64Bit)
            {
                architectures.Add(ProcessorArchitecture.MSIL);
                architectures.Add(ProcessorArchitecture.Amd64);
            }
            else
            {
                architectures.Add(ProcessorArchitecture.X86);
            }

            var results = discoverer.DiscoverPlugins(architectures)
                .Select(p => p.ToStartUpInfo()).ToList();

            _discoveryCompletionSource.TrySetResult(results);
        }

        private void RunUIThread()
        {
            try
            {
                int bitness = IntPtr.Size * 8;
                _logger.Debug($"Starting PluginProcess {bitness} bit.");
                _pluginModel.Run();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);

                if (_options.PauseOnError)
                {
                    Console.Error.WriteLine("Pausing on error, press any key to exit...");
                    Console.ReadLine();
                }
            }
        }
    }
}
