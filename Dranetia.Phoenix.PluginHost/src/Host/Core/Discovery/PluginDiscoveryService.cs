using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host.ClientCommunication;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.PluginHost.Host.Core.Discovery
{
    /// <summary>
    /// Finds the installed plugins by starting a plugin container in discovery mode and reading
    /// back what it found; the container is stopped afterwards.
    /// </summary>
    public class PluginDiscoveryService : IPluginDiscoveryService
    {
        private readonly ILogger _logger;
        private readonly ISecurityManager _securityManager;

        public PluginDiscoveryService(ILogger logger, ISecurityManager securityManager)
        {
            _logger = logger;
            _securityManager = securityManager;
        }

        public async Task<IList<PluginStartupInfo>> DiscoverPlugins(CancellationTokenSource cancellationTokenSource)
        {
            var token = cancellationTokenSource.Token;
            // A fresh id for each run lets the server match this container's start-up call to the
            // wait below.
            var id = Guid.NewGuid().ToString();
            var plugin = new Plugin(_logger);

            using (var server = new HostServer(_securityManager, Scheduler.Default, _logger))
            {
                // The container runs in discovery mode, with no plugin path and no hardware
                // rendering, at the host process's bitness.
                plugin.Start(server.Port, Environment.Is64BitProcess, true, null, id, false);
                try
                {
                    var started = server.WaitForPluginToStart(id);
                    // This watches for the container dying before it reports its port. The token
                    // only stops the watch if it is cancelled before the watch starts running.
                    var exited = Task.Run(() => plugin.Process.WaitForExit(), token);
                    if (await Task.WhenAny(started, exited) != started)
                    {
                        // A cancelled token also makes the exit task win the race, so cancellation
                        // is raised before the exit code is read.
                        token.ThrowIfCancellationRequested();
                        throw new InvalidOperationException($"The plugin discovery process exited with code {plugin.Process.ExitCode}.");
                    }

                    var discovered = new List<PluginStartupInfo>();
                    using (var ipc = new PluginHostIpc(await started))
                    using (var call = ipc.PluginService.PushPluginDetections(new Request(), cancellationToken: token))
                    {
                        // Detections are read until the container ends the stream or the token is
                        // cancelled.
                        while (await call.ResponseStream.MoveNext(token))
                        {
                            discovered.Add(call.ResponseStream.Current.ToStartupInfo());
                        }
                    }

                    _logger.Debug($"Discovered {discovered.Count} plugins.");
                    return discovered;
                }
                finally
                {
                    // The container is stopped on every path, success included. One that has
                    // already exited is left alone.
                    if (!plugin.Process.HasExited)
                    {
                        plugin.Stop();
                    }
                }
            }
        }
    }
}
