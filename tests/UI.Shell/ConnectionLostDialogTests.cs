using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Util.Connection;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    public class ConnectionLostDialogTests
    {
        /// <summary>
        /// Records what the dialog asks of the connection manager (ConnectionManager itself is not
        /// in the build yet).
        /// </summary>
        private class RecordingConnectionManager : IConnectionManager
        {
            public int Dismissals { get; private set; }

            public IEnumerable<SystemModel> KnownSystems => new SystemModel[0];
            public IEnumerable<SystemModel> OnlineSystems => new SystemModel[0];
            public IEnumerable<SystemModel> OfflineSystems => new SystemModel[0];
            public IEnumerable<SystemModel> FailedSystems => new SystemModel[0];
            public bool IsConnected(string systemId) => false;
            public Task Connect(SystemModel system, bool clearUserNameAndPasswordOnFailure = true) => Task.CompletedTask;
            public Task Disconnect(SystemModel system) => Task.CompletedTask;
            public Task<bool> Reconnect(SystemModel system) => Task.FromResult(false);
            public void ListenForSerenityExceptions() { }
            public void StopListeningForSerenityExceptions() { }
            public void OnUserDismissedWarning() => Dismissals++;
            public void ClearSystemConnectionStatuses() { }
        }

        private class Closeable : ICloseable
        {
            public bool? DialogResult { get; set; }

            public bool Closed { get; private set; }

            public void Close() => Closed = true;
        }

        [Fact]
        public void LostConnection_OffersLogOffAndDismiss_UntilTheConnectionIsBack()
        {
            var messenger = new Messenger();
            var connectionManager = new RecordingConnectionManager();
            var viewModel = new ConnectionLostDialogViewModel(null, connectionManager, null, messenger);

            Assert.Equal(PhoenixStrings.ConnectionLostDialogTitle, viewModel.DialogTitle);
            Assert.Equal(new[] { PhoenixStrings.LogOff, PhoenixStrings.DismissButton }, viewModel.Buttons.Select(b => b.Text));
            // Log off is the default button and leaves closing to the logoff it starts.
            Assert.True(viewModel.Buttons[0].DefaultButton);
            Assert.False(viewModel.Buttons[0].AutoClosesDialog);

            var dialog = new Closeable();
            viewModel.ExecuteButtonCommand(viewModel.Buttons[1], dialog);
            Assert.Equal(1, connectionManager.Dismissals);
            Assert.True(dialog.Closed);

            messenger.Send(new ConnectionReestablishedMessage(new SystemModel[0]));

            Assert.Equal(PhoenixStrings.ConnectionReestalishedDialogTitle, viewModel.DialogTitle);
            Assert.Equal(new[] { PhoenixStrings.OkButton }, viewModel.Buttons.Select(b => b.Text));
            viewModel.Cleanup();
        }
    }
}
