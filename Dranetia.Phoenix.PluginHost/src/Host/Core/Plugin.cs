using System.Diagnostics;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Client;

namespace Dranetia.Phoenix.PluginHost.Host.Core
{
    /// <summary>
    /// One plugin container process: this assembly started as a program, which connects back to
    /// the host's port and loads (or discovers) plugins.
    /// </summary>
    public class Plugin
    {
        private readonly ILogger _logger;

        public Plugin(ILogger logger)
        {
            _logger = logger;
        }

        public Process Process { get; private set; }

        /// <summary>
        /// Starts the container and returns at once; the container reports its own port to the
        /// host when it is ready. Both bitnesses run this one AnyCPU program.
        /// </summary>
        public void Start(int hostPort, bool is64Bit, bool discover, string pluginPath, string id, bool useHardwareRendering)
        {
            string arguments = $"--{CommandLineOptions.UID} {id} --{CommandLineOptions.PORT} {hostPort} " +
                               $"--{CommandLineOptions.PARENT_PID} {Process.GetCurrentProcess().Id}";
            if (discover)
            {
                arguments += $" --{CommandLineOptions.DISCOVER}";
            }
            if (!string.IsNullOrEmpty(pluginPath))
            {
                arguments += $" --{CommandLineOptions.PLUGIN_PATH} \"{pluginPath}\"";
            }
            if (useHardwareRendering)
            {
                arguments += $" --{CommandLineOptions.USE_HARDWARE_RENDERING}";
            }

            string containerPath = typeof(Plugin).Assembly.Location;
            _logger.Debug($"Starting {(is64Bit ? 64 : 32)}-bit plugin container {containerPath} {arguments}");

            Process = Process.Start(new ProcessStartInfo(containerPath, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            });
        }

        /// <summary>
        /// Ends the container process and waits until it is gone.
        /// </summary>
        public void Stop()
        {
            _logger.Debug($"Stopping plugin container {Process.Id}.");
            Process.Kill();
            Process.WaitForExit();
        }
    }
}
