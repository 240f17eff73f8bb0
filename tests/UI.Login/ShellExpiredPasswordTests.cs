using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Shared.Messages;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Transport;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The change-password window the login window opens for an expired password, on the stand-in's system.
    /// </summary>
    public class ShellExpiredPasswordTests
    {
        [Fact]
        public async Task AnExpiredPassword_IsChangedOnTheSystem_AndTheLoginWindowIsToldTheNewOne()
        {
            // A system of its own, whose user's password has expired.
            var system = JsonConvert.DeserializeObject<SerSystemData>(
                "{ \"Id\": \"expired-system\", \"Name\": \"Expired\", \"Host\": \"localhost\", \"Port\": 9443, \"Users\": " +
                "[ { \"Name\": \"night\", \"Password\": \"old-pass\", \"PasswordExpiration\": \"2000-01-01T00:00:00Z\" } ] }");
            // Added to the server's shared list of systems, so the finally block removes it before
            // other tests run.
            SerServer.Systems.Add(system);
            var clientFactory = new SerClientFactory();
            // The old password is refused with an error that marks the password expired and allows
            // a change; the view model below is built from that error.
            var refusal = await Assert.ThrowsAsync<SerenityException>(() => clientFactory.CreateClientAsync("localhost", "night", "old-pass", 9443, true, "ws"));
            Assert.True(refusal.IsPasswordExpired && refusal.SerenityError.CanChangePassword);

            ExpiredPasswordChangedMessage told = null;
            var recipient = new object();
            // The default messenger is process-wide, so this recipient is unregistered in the
            // finally block.
            Messenger.Default.Register<ExpiredPasswordChangedMessage>(recipient, m => told = m);
            try
            {
                var viewModel = new ChangePasswordWindowViewModel(new SchedulerFactory(), refusal.SerenityError, "night", "Expired");
                var closed = false;
                viewModel.RequestClose += (s, e) => closed = true;

                // Given as the old password, the new one and its confirmation.
                viewModel.ChangePasswordCommand.Execute(new object[]
                    { new SimpleMaskedText("old-pass"), new SimpleMaskedText("new-pass"), new SimpleMaskedText("new-pass") });

                Assert.True(closed);
                Assert.Equal("new-pass", viewModel.NewPassword);
                Assert.Equal("night", told?.UserName);
                Assert.Equal("new-pass", told.NewPassword.MaskedText);
                // Logging in with the new password now succeeds, so the change reached the system,
                // not just the view model.
                Assert.NotNull(await clientFactory.CreateClientAsync("localhost", "night", "new-pass", 9443, true, "ws"));
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
                SerServer.Systems.Remove(system);
            }
        }
    }
}
