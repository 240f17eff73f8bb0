using System.Threading.Tasks;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Modules;
using Dranetia.Phoenix.Common.Services.ForegroundApp;
using Dranetia.Phoenix.UI.Tucson;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// The start of the main client: the modules App.OnStartup registers first fill the container that the service
    /// locator serves, and the video engine's orchestrator starts and stops.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public async Task TheFirstModulesFillTheLocatorsContainer_AndTheOrchestratorFollowsTheDecoders()
        {
            using (var container = new UnityContainer())
            {
                // The two modules App.OnStartup registers first, in the same order.
                new Bootstrapper(container)
                    .RegisterModule<TucsonModule>()
                    .RegisterModule<CommonServicesModule>();
                // As ServicesModule registers it.
                container.RegisterType<IOrchestrator, Orchestrator>(new ContainerControlledLifetimeManager());

                // The same instance from the locator and from the container shows the locator
                // serves this container, not one left behind by another test.
                var foregroundApp = ServiceLocator.Current.GetInstance<IForegroundAppService>();
                Assert.Same(foregroundApp, container.Resolve<IForegroundAppService>());
                Assert.Empty(ServiceLocator.Current.GetInstance<IMonitorConfigRepository>().MonitorConfigCollection);

                var orchestrator = ServiceLocator.Current.GetInstance<IOrchestrator>();
                await orchestrator.StartAsync(string.Empty);
                Assert.True(orchestrator.IsStarted);
                // A fresh start has no enhanced decoders until one is added.
                Assert.False(orchestrator.HasEnhancedDecoders);

                // A monitor connected to a network decoder in the monitor configuration.
                var monitor = new MonitorConfig { ConnectionOption = ConnectionOption.Network, DecoderId = "7" };
                monitor.Monitor.DeviceName = @"\\.\DISPLAY2";
                var decoders = container.Resolve<IDecoderFactory>();
                // One added network decoder shows in three places: the orchestrator, the decoder
                // factory by display name, and the configuration.
                await decoders.AddDecoder(monitor);
                Assert.True(orchestrator.HasEnhancedDecoders);
                Assert.True(decoders.IsDecoderConnected(@"\\.\DISPLAY2"));
                Assert.Single(container.Resolve<ITucsonConfig>().Decoders);

                // Removing all decoders undoes all three and marks the monitor disconnected.
                await decoders.RemoveAllEnhancedDecoders();
                Assert.False(orchestrator.HasEnhancedDecoders);
                Assert.Equal(ConnectionState.Disconnected, monitor.ConnectionState);
                Assert.Empty(container.Resolve<ITucsonConfig>().Decoders);

                // Stop is synchronous: IsStarted is false right after it.
                orchestrator.Stop();
                Assert.False(orchestrator.IsStarted);
            }
        }
    }
}
