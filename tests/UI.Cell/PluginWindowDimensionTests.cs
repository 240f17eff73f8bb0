using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Functional.Option;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Windows;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.Host.Core.Discovery;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Tests.Maps;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// A plug-in cell's host windows report their moves and resizes by handle; the plug-in started for them hears the
    /// changes of its own two windows and of no other. The request assistant's members take WPF types, which Mono
    /// lacks, so this runs where WPF is installed.
    /// </summary>
    public class PluginWindowDimensionTests
    {
        [WpfFact]
        public async Task APluginHearsTheDimensionChangesOfItsOwnWindowsOnly()
        {
            var logger = new ConsoleLogger();
            var dimensions = new WindowDimensionProvider();
            var credentials = Substitute.For<IPluginCredentialContainer>();
            credentials.GetSavedPassword(Arg.Any<string>()).Returns(Option<string>.None);
            var changes = 0;
            var assistant = Substitute.For<IPluginRequestAssistant>();
            // The factory hands the assistant the new plug-in before it starts its container.
            assistant.When(a => a.PluginModel = Arg.Any<PluginModel>()).Do(call =>
            {
                var model = call.Arg<PluginModel>();
                if (model == null)
                {
                    return;
                }

                model.DimensionChange.Subscribe(_ => changes++);
                dimensions.OnDimensionChanged(new IntPtr(0x1234));
                dimensions.OnDimensionChanged(new IntPtr(0x5678));
                dimensions.OnDimensionChanged(new IntPtr(0x9abc));
            });
            var plugin = new PluginMetaData(new PluginStartupInfo
            {
                Name = "Missing",
                FullAssemblyPath = Path.Combine(Path.GetTempPath(), "NoSuchPlugin.dll"),
                AssemblyName = "NoSuchPlugin",
                MainClass = "NoSuchPlugin.Plugin",
                Key = "key",
                PluginID = "id",
                Version = "1",
                Bits = 64
            });

            using (var factory = new PluginFactory(new PluginDiscoveryService(logger, null), credentials, logger, new SchedulerFactory(), null, dimensions))
            {
                // The container starts but cannot load a plug-in that is not there.
                await Assert.ThrowsAnyAsync<Exception>(() => factory.CreateNewInstance(0, 0x1234, 0x5678, plugin, null, assistant, CancellationToken.None));
            }

            Assert.Equal(2, changes);
        }
    }
}
