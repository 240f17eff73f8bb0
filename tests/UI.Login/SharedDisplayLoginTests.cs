using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Components;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The shared display's login dialog checks the credentials against the system of the stand-in's data file
    /// (127.0.0.1:443) through the program's login initializer.
    /// </summary>
    public class SharedDisplayLoginTests
    {
        [Fact]
        public void AWrongPasswordShowsTheNotice_TheSystemsUserClosesTheDialogAccepted()
        {
            var parts = new LoginParts();
            var configuration = new ConfigurationModel();
            LoginParts.AddStandInSite(configuration);
            var loginManager = Substitute.For<ILoginManager>();
            loginManager.GetWorkstationId().Returns("workstation-1");
            var loginInitializer = new LoginInitializer(parts.SecurityManager, null, parts.ClientFactory, loginManager,
                new SchedulerFactory(), parts.SingleSignOn);
            var viewModel = new SharedDisplayLoginWindowViewModel(loginInitializer, configuration) { Username = "operator" };
            var dialog = new ClosedDialog();

            viewModel.EdgePasswordCommand.Execute(new object[] { new SimpleMaskedText("admin123"), dialog });
            Assert.True(viewModel.IsNotificationVisible);
            Assert.False(dialog.Closed);

            // The parameters are found by type, in any order.
            viewModel.EdgePasswordCommand.Execute(new object[] { dialog, new SimpleMaskedText("operator123") });
            Assert.True(dialog.Closed);
            Assert.True(dialog.DialogResult);
        }
    }
}
