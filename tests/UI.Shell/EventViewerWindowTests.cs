using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.EventViewer.Services;
using Dranetia.Phoenix.Shared.EventViewer.Views;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// The event viewer window lists the systems the user is connected to (the in-memory system
    /// stands in for the server) and follows connections that come and go.
    /// </summary>
    public class EventViewerWindowTests
    {
        private sealed class SignedInSession : ISecurityManager
        {
            public ISerSystem SerSystem { get; set; }
            public ISerRepository Repository { get; set; }
            public ISerUser SerUser { get; set; }
            public System.Security.Cryptography.X509Certificates.X509Certificate ServerCertificate { get; set; }
        }

        [Fact]
        public async Task EventViewer_ListsTheConnectedSystems_AndDropsADisconnectedOne()
        {
            var session = new SignedInSession { Repository = new SerRepository(new SerenityConnectionStore(new SerClientFactory())) };
            var site = new SystemModel { Address = "127.0.0.1", Port = 443, UseSsl = true, Username = "admin", Password = "admin123" };
            session.SerSystem = await session.Repository.ConnectionStore.AddConnection(site, false);
            var logger = new Logger();
            var messenger = new Messenger();

            // No window manager: its dialogs need PresentationFramework, which Mono lacks; listing systems never opens one.
            var window = new EventViewerWindowViewModel(
                new EventViewerViewModel(new EventViewerDataAdapter(logger), null, logger), messenger, session);

            var listed = Assert.Single(window.EventViewerViewModel.Systems);
            Assert.Equal(session.SerSystem.ID, listed.Id);
            Assert.False(string.IsNullOrEmpty(listed.AuthToken));

            var connected = session.Repository.ConnectionStore.GetConnectedSites().First();
            messenger.Send(new SystemConnectionChangedMessage { DisconnectedSystem = connected });
            // Connection changes are handed on in one-second batches.
            for (int i = 0; i < 50 && window.EventViewerViewModel.Systems.Count > 0; i++)
            {
                await Task.Delay(100);
            }

            Assert.Empty(window.EventViewerViewModel.Systems);
            window.Cleanup();
        }
    }
}
