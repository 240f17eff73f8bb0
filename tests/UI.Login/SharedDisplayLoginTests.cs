using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Components;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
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
        private class Closeable : ICloseable
        {
            public bool? DialogResult { get; set; }

            public bool Closed { get; private set; }

            public void Close()
            {
                Closed = true;
            }
        }

        [Fact]
        public void AWrongPasswordShowsTheNotice_TheSystemsUserClosesTheDialogAccepted()
        {
            var clientFactory = new SerClientFactory();
            var repository = new SerRepository(new SerenityConnectionStore(clientFactory));
            var configuration = new ConfigurationModel();
            var site = configuration.AddSite();
            site.ServerAddress = "127.0.0.1";
            site.ServerPort = 443;
            site.ServerUseSSL = true;
            var loginManager = Substitute.For<ILoginManager>();
            loginManager.GetWorkstationId().Returns("workstation-1");
            var loginInitializer = new LoginInitializer(new SecurityManager(repository), null, clientFactory, loginManager,
                new SchedulerFactory(), new SingleSignOnService(new LoginTester(clientFactory)));
            var viewModel = new SharedDisplayLoginWindowViewModel(loginInitializer, configuration) { Username = "operator" };
            var dialog = new Closeable();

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
