using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Shared.EventViewer.Services;
using Dranetia.Phoenix.Shared.EventViewer.Views;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Serenity.Interfaces;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// The event viewer window lists the systems the user is connected to (the in-memory system
    /// stands in for the server) and follows connections that come and go.
    /// </summary>
    public class EventViewerWindowTests
    {
        [Fact]
        public async Task EventViewer_ListsTheConnectedSystems_AndDropsADisconnectedOne()
        {
            var session = await StandInSession.SignIn();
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
