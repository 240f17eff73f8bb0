using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Configuration;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// Signing in as the workstation's local administrator (before its configuration can be edited).
    /// </summary>
    public class AdminLoginTests
    {
        /// <summary>
        /// The substitute accepts only "admin"/"secret". Any other pair returns false, the
        /// NSubstitute default.
        /// </summary>
        private static AdminLoginWindowViewModel NewViewModel()
        {
            var loginManager = Substitute.For<ILoginManager>();
            loginManager.IsAdminCredentials("admin", "secret").Returns(true);
            return new AdminLoginWindowViewModel(null, loginManager) { Username = "admin" };
        }

        [Fact]
        public void RightCredentialsCloseTheDialogAndClearThePassword()
        {
            var viewModel = NewViewModel();
            var password = new SimpleMaskedText("secret");
            var dialog = new ClosedDialog();

            // The command parameter is an array holding the password first, then the dialog to
            // close.
            viewModel.LoginCommand.Execute(new object[] { password, dialog });

            Assert.True(viewModel.DialogResult);
            Assert.True(dialog.Closed);
            Assert.Equal(string.Empty, password.MaskedText);
            Assert.Equal(string.Empty, viewModel.ErrorMessage);
        }

        [Fact]
        public void WrongPasswordOrNoUsernameKeepsTheDialogOpen()
        {
            var viewModel = NewViewModel();
            var password = new SimpleMaskedText("guess");
            var dialog = new ClosedDialog();

            viewModel.LoginCommand.Execute(new object[] { password, dialog });

            Assert.Equal(PhoenixStrings.Unauthenticated, viewModel.ErrorMessage);
            Assert.False(viewModel.DialogResult);
            Assert.False(dialog.Closed);
            // The password is cleared on a failed sign-in too, not only on success.
            Assert.Equal(string.Empty, password.MaskedText);

            // An empty username disables the command even with the right password.
            viewModel.Username = "";
            Assert.False(viewModel.LoginCommand.CanExecute(new object[] { new SimpleMaskedText("secret"), dialog }));
        }
    }
}
