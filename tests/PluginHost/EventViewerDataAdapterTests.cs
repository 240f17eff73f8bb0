using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.EventViewer.Services.Data;
using Dranetia.Phoenix.EventViewer.Services.Host;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Shared.EventViewer.Views;
using Xunit;

namespace Dranetia.Phoenix.Tests.PluginHost
{
    public class EventViewerDataAdapterTests
    {
        [Fact]
        public async Task TheViewFollowsTheHostsConnectedSystems()
        {
            var host = new FakeHost();
            host.Systems = new List<SystemInfo>
            {
                new SystemInfo { Id = "a", Name = "Alpha", AuthToken = "t1", BaseURI = "http://a" },
                new SystemInfo { Id = "b", Name = "Beta", AuthToken = "t2", BaseURI = "http://b" }
            };
            var adapter = new PluginDataAdapter(new ConsoleLogger(), host);
            var viewModel = new EventViewerViewModel(adapter, null, new ConsoleLogger());

            await adapter.Start(viewModel);
            // The adapter polls the host, so the view model fills asynchronously; this waits up to
            // 10 s instead of assuming a poll has run.
            Assert.True(SpinWait.SpinUntil(() => viewModel.Systems.Count == 2, TimeSpan.FromSeconds(10)));

            // The next poll sees Beta renamed and Alpha gone.
            host.Systems = new List<SystemInfo> { new SystemInfo { Id = "b", Name = "Beta 2", AuthToken = "t2", BaseURI = "http://b" } };
            // The longer wait covers the next poll, the only point at which the change can show.
            Assert.True(SpinWait.SpinUntil(() => viewModel.Systems.Count == 1 && viewModel.Systems[0].Name == "Beta 2", TimeSpan.FromSeconds(15)));
            Assert.Equal("http://b", viewModel.Systems.Single().BaseURI);

            await adapter.Stop();
        }

        [Fact]
        public async Task APollThatRepeatsASystem_KeepsLaterPollsComing()
        {
            var alpha = new SystemInfo { Id = "a", Name = "Alpha", AuthToken = "t1", BaseURI = "http://a" };
            // The same instance twice gives one poll with a duplicate Id.
            var host = new FakeHost { Systems = new List<SystemInfo> { alpha, alpha } };
            var adapter = new PluginDataAdapter(new ConsoleLogger(), host);
            var viewModel = new EventViewerViewModel(adapter, null, new ConsoleLogger());

            await adapter.Start(viewModel);
            Assert.True(SpinWait.SpinUntil(() => viewModel.Systems.Count == 1, TimeSpan.FromSeconds(10)));

            // The next poll, compared with the one that listed Alpha twice, adds Gamma and keeps Alpha.
            host.Systems = new List<SystemInfo> { alpha, new SystemInfo { Id = "g", Name = "Gamma", AuthToken = "t3", BaseURI = "http://g" } };
            Assert.True(SpinWait.SpinUntil(() => viewModel.Systems.Any(s => s.Id == "g"), TimeSpan.FromSeconds(15)));
            await adapter.Stop();
            // Read after Stop, so no further poll can change the list meanwhile; Alpha appears
            // once even though the first poll listed it twice.
            Assert.Equal(new[] { "Alpha", "Gamma" }, viewModel.Systems.Select(s => s.Name));
        }

        private class FakeHost : IPluginHost
        {
            /// <summary>
            /// volatile so the polling thread sees the list the test thread swaps in.
            /// </summary>
            public volatile List<SystemInfo> Systems = new List<SystemInfo>();

            /// <summary>
            /// ToList gives each poll its own copy, separate from the list the test replaces.
            /// </summary>
            public Task<IList<SystemInfo>> GetConnectedSystems() => Task.FromResult<IList<SystemInfo>>(Systems.ToList());

            public string AuthToken => null;

            public string BaseUri => null;

            public void InitiateStreams(List<string> cameraList)
            {
            }

            public void RequestClose()
            {
            }
        }
    }
}
