using System;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Windows;
using Dranetia.Phoenix.PluginHost;
using Dranetia.Phoenix.PluginHost.Client;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.Host.ClientCommunication;
using Dranetia.Phoenix.PluginHost.Host.Core.Discovery;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.UI.Util;
using Xunit;
using CorePlugin = Dranetia.Phoenix.PluginHost.Host.Core.Plugin;
using EventViewerPlugin = Dranetia.Phoenix.EventViewer.Plugin;

namespace Dranetia.Phoenix.Tests.PluginHost
{
    /// <summary>
    /// The host and a real plugin container process talking gRPC on the loopback address, with the
    /// plugins in the Plugins folder where the client's build lays them beside the container.
    /// </summary>
    public class PluginContainerTests
    {
        /// <summary>
        /// One bound for waits on the container and the gRPC streams, which can take a while to
        /// come up.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        private readonly ConsoleLogger _logger = new ConsoleLogger();

        [Fact]
        public async Task DiscoveryStartsAContainerThatReportsThePluginsItCanCreate()
        {
            // The client's build puts the plugins and their files into the Plugins folder beside the container.
            string plugins = Path.Combine(Path.GetDirectoryName(typeof(CorePlugin).Assembly.Location), "Plugins");
            // Checked first, so a build that did not copy the plugins fails here rather than as an
            // empty discovery.
            Assert.True(File.Exists(Path.Combine(plugins, Path.GetFileName(typeof(EventViewerPlugin).Assembly.Location))));
            Assert.True(File.Exists(Path.Combine(plugins, Path.GetFileName(typeof(MugshotPlugin.Plugin).Assembly.Location))));
            Assert.True(File.Exists(Path.Combine(plugins, "ImageNotAvailable.jpg")));

            // Discovery reads each plugin's name from an instance; a runtime without WPF (Mono)
            // cannot create one, and the container then reports none.
            bool canCreate;
            try
            {
                // Creating the plugin here decides what discovery should report: where this fails,
                // the container reports no plugins.
                canCreate = CreateEventViewer();
            }
            catch (TypeLoadException)
            {
                canCreate = false;
            }

            // Discovery reads no saved plugin password, so the client's credential container needs no workspace here.
            using (var factory = new PluginFactory(new PluginDiscoveryService(_logger, null), new PluginCredentialContainer(null), _logger,
                       new SchedulerFactory(), null, new WindowDimensionProvider()))
            {
                // Bounded so a container that never answers fails the test instead of hanging it.
                var discovered = await factory.DiscoverPlugins().WithTimeout(60);

                var eventViewer = discovered.Where(p => p.StartupInfo.MainClass == typeof(EventViewerPlugin).FullName).ToList();
                // Exactly one entry is expected, so a duplicate report fails as well.
                Assert.Equal(canCreate ? 1 : 0, eventViewer.Count);
                // The Mugshot model holds WPF types too, so it follows the same rule.
                Assert.Equal(canCreate, discovered.Any(p => p.StartupInfo.MainClass == typeof(MugshotPlugin.Plugin).FullName));
                if (canCreate)
                {
                    Assert.Equal("Event Viewer", eventViewer[0].Name);
                    // The key discovery reports must let the factory find the plugin.
                    Assert.True(factory.Get("1", eventViewer[0].StartupInfo.Key).HasValue);
                }
            }
        }

        [Fact]
        public async Task AContainerReportsItsPortAndAFailedLoadLeavesNoPlugin()
        {
            var process = new CorePlugin(_logger);
            var id = Guid.NewGuid().ToString();
            // A path in the temp folder that the test never creates, so the load must fail.
            var missing = Path.Combine(Path.GetTempPath(), "NoSuchPlugin.dll");

            using (var server = new HostServer(null, Scheduler.Default, _logger))
            {
                // Started the way the plugin factory starts a plugin instance.
                process.Start(server.Port, true, false, missing, id, false);
                try
                {
                    // The container reports its own port to the host under the id it was started
                    // with; the test then talks to it directly.
                    int port = await server.WaitForPluginToStart(id).WithTimeout(60);
                    using (var ipc = new PluginHostIpc(port))
                    {
                        var load = await ipc.PluginService.LoadPluginAsync(new LoadPluginRequest
                        {
                            Credentials = string.Empty,
                            State = string.Empty,
                            PluginStartUpInfo = new PluginStartupInfo
                            {
                                Name = "Missing",
                                FullAssemblyPath = missing,
                                AssemblyName = "NoSuchPlugin",
                                MainClass = "NoSuchPlugin.Plugin",
                                Key = "key",
                                PluginID = "id",
                                Version = "1",
                                Bits = 64
                            }.ToStartUpInfo(),
                            Window = new Window(),
                            VideoWindow = new Window(),
                            OwnerWindow = new Window()
                        });
                        // The container answers with the load error (without WPF, the error of
                        // the missing window classes comes first) and stays up without a plugin.
                        Assert.False(load.DidSucceed);
                        Assert.NotEmpty(load.Message);

                        var state = await ipc.PluginService.GetPluginStateAsync(new Request());
                        Assert.False(state.Response.DidSucceed);
                        // StartsWith, since the message may carry more after this text.
                        Assert.StartsWith("Plugin must be loaded first!", state.Response.Message);
                    }
                }
                finally
                {
                    // Stopped in finally, so the container process does not outlive a failed
                    // assertion.
                    process.Stop();
                }
            }
        }

        [Fact]
        public async Task TheHostPushesOnScreenDataSourcesToThePluginThatAsks()
        {
            var metaData = new PluginMetaData(new PluginStartupInfo { Name = "Listener", PluginID = "id", Key = "key" });
            var model = new PluginModel(metaData, new System.Reactive.Disposables.CompositeDisposable(), new SchedulerFactory());

            using (var server = new HostServer(null, Scheduler.Default, _logger))
            {
                server.Add(model, null);
                var ipc = new PluginClientIpc(server.Port);
                // The host finds the model for this call by the "id" header, which must match the
                // instance id added above.
                var headers = new Grpc.Core.Metadata { { "id", model.InstanceID } };

                using (var call = ipc.NotificationService.PushDataSourceShown(new Request(), headers))
                {
                    // The stream is open once the host has subscribed the call to the model.
                    var next = call.ResponseStream.MoveNext(System.Threading.CancellationToken.None);
                    // The host subscribes the call at some point after it starts, so the value is
                    // pushed again every 100 ms until one reaches the stream.
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        model.DataSourcesShown.OnNext(new DataSource { UniqueIdentifier = "camera-3", Number = "3" });
                        return next.Wait(100);
                    }, Timeout));
                    // Several values may have been pushed; only the first read is checked.
                    Assert.True(await next);
                    Assert.Equal("camera-3", call.ResponseStream.Current.UniqueIdentifier);

                    // Disposing the model completes the stream.
                    model.Dispose();
                    // Reads out whatever was still pushed until MoveNext returns false, each read
                    // bounded so a stream that never completes fails.
                    while (await call.ResponseStream.MoveNext(System.Threading.CancellationToken.None).WithTimeout(60))
                    {
                    }
                }
            }
        }

        [Fact]
        public void ACancelledPushCallLetsGoOfTheHostStream()
        {
            var metaData = new PluginMetaData(new PluginStartupInfo { Name = "Listener", PluginID = "id", Key = "key" });
            var model = new PluginModel(metaData, new System.Reactive.Disposables.CompositeDisposable(), new SchedulerFactory());

            using (var server = new HostServer(null, Scheduler.Default, _logger))
            {
                server.Add(model, null);
                var ipc = new PluginClientIpc(server.Port);
                var headers = new Grpc.Core.Metadata { { "id", model.InstanceID } };
                var cancel = new CancellationTokenSource();

                using (ipc.NotificationService.PushDataSourceShown(new Request(), headers, cancellationToken: cancel.Token))
                {
                    // The host subscribes the model once the call reaches it.
                    Assert.True(SpinWait.SpinUntil(() => model.DataSourcesShown.HasObservers, Timeout));

                    cancel.Cancel();

                    // Cancelling on the client must remove the host's subscription, or the model
                    // keeps an observer for a call nobody reads.
                    Assert.True(SpinWait.SpinUntil(() => !model.DataSourcesShown.HasObservers, TimeSpan.FromSeconds(10)));
                }
            }
        }

        [Fact]
        public void LaunchContentCrossesAsJsonButOnlyWithLaunchTypes()
        {
            var factory = new LaunchContentFactory();
            var overlay = (LaunchContent)factory.Get(new Dranetia.Phoenix.DataTypes.Plugins.PluginStartInfo("map-1", "key-1", "Map", Dranetia.Phoenix.Interfaces.Plugins.PluginType.Overlay));

            // Round trip through the JSON form the launch content crosses in.
            var copy = overlay.Serialize().Deserialize();

            var plugin = Assert.IsType<LaunchOverlayPlugin>(copy);
            Assert.True(copy.IsPlugin());
            Assert.Equal("map-1", plugin.PluginId);
            Assert.Equal("Map", plugin.ReservedParams[LaunchContentConstants.PluginNameKey]);
            // Only launch types are created from a $type; any other named type deserializes to
            // null.
            Assert.Null("{\"$type\":\"System.IO.FileInfo, mscorlib\",\"fileName\":\"x\"}".Deserialize());
        }

        private static bool CreateEventViewer()
        {
            // The host a plugin gets when it is created only to be read (the container's own, internal to it).
            var host = Activator.CreateInstance(typeof(PluginFactory).Assembly.GetType("Dranetia.Phoenix.PluginHost.Client.FakePluginViewOfHost"), true);
            // Disposed at once; only whether construction succeeds matters.
            using ((IPlugin)Activator.CreateInstance(typeof(EventViewerPlugin), host))
            {
                return true;
            }
        }
    }
}
