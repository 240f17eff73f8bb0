using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.PluginHost.Client;
using Dranetia.Phoenix.PluginHost.Host.ClientCommunication;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Phoenix.Shared.EventViewer.Services;
using Dranetia.Phoenix.Shared.EventViewer.Views;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Xunit;

namespace Dranetia.Phoenix.Tests.PluginHost
{
    /// <summary>
    /// The systems the client is connected to, as the plugin host hands them to a plugin, and as the client's event
    /// viewer window lists them with the events of the selected ones, fetched from each system at its address with
    /// its token.
    /// </summary>
    public class EventViewerEventsTests
    {
        [Fact]
        public async Task APluginIsToldEveryConnectedSystem_WithItsAddressAndToken()
        {
            // An empty string leaves the Events array empty, since NewSystem splices it between
            // the brackets.
            var east = NewSystem("east", 9447, string.Empty);
            var west = NewSystem("west", 9448, string.Empty);
            // Added systems are removed in finally, so they do not outlast this test.
            SerServer.Systems.Add(east);
            SerServer.Systems.Add(west);
            try
            {
                var store = await Connect(9447, 9448);
                // Only the first connection becomes the session's system, yet the host is expected
                // to report every system in the store.
                var securityManager = new SecurityManager(new SerRepository(store)) { SerSystem = store.GetConnectedSystems()[0] };

                using (var server = new HostServer(securityManager, Scheduler.Default, new ConsoleLogger()))
                {
                    var reply = new PluginClientIpc(server.Port).AuthenticationService.GetConnectedSystems(new Request());

                    Assert.True(reply.Response.DidSucceed);
                    Assert.Equal(new[] { "east", "west" }, reply.Systems.Select(s => s.Id).OrderBy(id => id));
                    // Expected from the connection to localhost on port 9448 with UseSsl set.
                    Assert.Equal("https://localhost:9448", reply.Systems.Single(s => s.Id == "west").BaseUri);
                    Assert.All(reply.Systems, s => Assert.NotEmpty(s.AuthToken));
                }
            }
            finally
            {
                SerServer.Systems.Remove(east);
                SerServer.Systems.Remove(west);
            }
        }

        [Fact]
        public async Task TheRestoredSelectionShowsThatSystemsEvents_AndTheFilterNarrowsThem()
        {
            var north = NewSystem("north", 9445, "{ \"ID\": \"n1\", \"Situation_Type\": \"system/motion\", \"Time\": \"2026-01-01T10:00:00Z\" }");
            var south = NewSystem("south", 9446,
                "{ \"ID\": \"s1\", \"Situation_Type\": \"external/door_forced_open\", \"Source_Device_ID\": \"cam-1\", \"Time\": \"2026-01-01T10:00:00Z\" }, " +
                "{ \"ID\": \"s2\", \"Situation_Type\": \"system/motion\", \"Source_Device_ID\": \"cam-2\", \"Time\": \"2026-01-01T11:00:00Z\" }");
            SerServer.Systems.Add(north);
            SerServer.Systems.Add(south);
            try
            {
                var store = await Connect(9445, 9446);
                var logger = new ConsoleLogger();
                var viewer = new EventViewerViewModel(new EventViewerDataAdapter(logger), null, logger);
                // Only south is selected, so north's motion event must not appear.
                viewer.ApplyState(new EventViewerStateModel { SelectedSystemIds = { "south" } });

                var window = new EventViewerWindowViewModel(viewer, new Messenger(), new SecurityManager(new SerRepository(store)));
                await viewer.RefreshEvents();

                Assert.Equal(2, viewer.Systems.Count);
                // South's events come newest first: s2 at 11:00 ("system/motion" shown as
                // "Motion") before s1 at 10:00 ("external/door_forced_open" shown as "Door Forced
                // Open").
                Assert.Equal(new[] { "Motion", "Door Forced Open" }, viewer.Events.Select(e => e.Name));
                // s1's source cam-1 is the only data source NewSystem defines, and it is shown by
                // its name.
                Assert.Equal("Camera 1", viewer.Events.Last().Source);

                viewer.FilterText = "door forced";
                // The lower-case filter still matches "Door Forced Open".
                Assert.Equal("Door Forced Open", viewer.Events.Single().Name);
                // Filtering narrows the events but leaves the saved selection as restored.
                Assert.Equal(new[] { "south" }, viewer.EventViewerState.SelectedSystemIds);
                window.Cleanup();
            }
            finally
            {
                SerServer.Systems.Remove(north);
                SerServer.Systems.Remove(south);
            }
        }

        private static async Task<SerenityConnectionStore> Connect(params int[] ports)
        {
            var store = new SerenityConnectionStore(new SerClientFactory());
            foreach (var port in ports)
            {
                // Each port is its own connection, signed in with the user NewSystem gives every
                // system.
                await store.AddConnection(new SystemModel { Address = "localhost", Port = port, UseSsl = true, Username = "viewer", Password = "pass" }, false);
            }
            return store;
        }

        private static SerSystemData NewSystem(string id, int port, string events)
        {
            // Events is inserted as raw JSON, so callers pass comma-separated objects or an empty
            // string; doubled braces in the interpolated parts are literal braces.
            return JsonConvert.DeserializeObject<SerSystemData>(
                $"{{ \"Id\": \"{id}\", \"Name\": \"{id}\", \"Host\": \"localhost\", \"Port\": {port}, " +
                "\"Users\": [ { \"Name\": \"viewer\", \"Password\": \"pass\" } ], " +
                "\"DataSources\": [ { \"ID\": \"cam-1\", \"Name\": \"Camera 1\" } ], " +
                $"\"Events\": [ {events} ] }}");
        }
    }
}
