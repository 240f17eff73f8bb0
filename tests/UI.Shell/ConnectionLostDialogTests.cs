using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Util.Connection;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// The dialog shown when the connection is lost, and how it becomes a plain confirmation once
    /// the connection is back.
    /// </summary>
    public class ConnectionLostDialogTests
    {
        [Fact]
        public void LostConnection_OffersLogOffAndDismiss_UntilTheConnectionIsBack()
        {
            // A private messenger, so the reestablished message reaches only this view model.
            var messenger = new Messenger();
            var connectionManager = Substitute.For<IConnectionManager>();
            var viewModel = new ConnectionLostDialogViewModel(null, connectionManager, null, messenger);

            Assert.Equal(PhoenixStrings.ConnectionLostDialogTitle, viewModel.DialogTitle);
            Assert.Equal(new[] { PhoenixStrings.LogOff, PhoenixStrings.DismissButton }, viewModel.Buttons.Select(b => b.Text));
            // Log off is the default button and leaves closing to the logoff it starts.
            Assert.True(viewModel.Buttons[0].DefaultButton);
            Assert.False(viewModel.Buttons[0].AutoClosesDialog);

            var dialog = new ClosedDialog();
            viewModel.ExecuteButtonCommand(viewModel.Buttons[1], dialog);
            // Dismiss reports the dismissal to the connection manager and, unlike Log off, closes
            // the dialog itself.
            connectionManager.Received(1).OnUserDismissedWarning();
            Assert.True(dialog.Closed);

            // Once the connection is back, the title and buttons are replaced by a single OK.
            messenger.Send(new ConnectionReestablishedMessage(new SystemModel[0]));

            Assert.Equal(PhoenixStrings.ConnectionReestalishedDialogTitle, viewModel.DialogTitle);
            Assert.Equal(new[] { PhoenixStrings.OkButton }, viewModel.Buttons.Select(b => b.Text));
            viewModel.Cleanup();
        }
    }
}
