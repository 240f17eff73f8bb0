using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Models;
using Dranetia.Phoenix.UI.Login.Util;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// A multi-system (MSA) login of the login window's executor: the credentials are checked on the
    /// stand-in's system (127.0.0.1:443, admin/admin123) by the user login service, and the executor acts on
    /// the outcome it answers.
    /// </summary>
    public class MsaLoginTests
    {
        /// <summary>
        /// Each test gets a new executor, a substitute login manager and new parts, so no login
        /// state carries over between tests. The one system passed in is the only system this MSA
        /// login covers.
        /// </summary>
        private static LoginExecutor MsaLogin(SystemConfigurationModel system)
        {
            var parts = new LoginParts();
            var loginManager = Substitute.For<ILoginManager>();
            loginManager.ConfigurationModel.Returns(new ConfigurationModel());
            loginManager.GetWorkstationId().Returns("workstation-msa");
            return new LoginExecutor(loginManager, parts.NewUserLoginService(loginManager), parts.SingleSignOn, null, new MSASystemConfigurationModel(), "admin", false,
                CancellationToken.None, new List<SystemConfigurationModel> { system });
        }

        private static SystemConfigurationModel StandInSystem() => new SystemConfigurationModel("Stand-in", SystemConfigurationType.Single)
        {
            ServerAddress = "127.0.0.1",
            ServerPort = 443,
            ServerUseSSL = true
        };

        [Fact]
        public async Task RightCredentials_LogIntoTheSystems()
        {
            // Run takes only the password; the user name "admin" was fixed when the executor was
            // built.
            var result = await MsaLogin(StandInSystem()).Run("admin123");

            Assert.True(result.Success);
            Assert.Null(result.ErrorMessage);
            Assert.Equal(SystemConnectionState.Connected, result.ConnectionState);
            Assert.Equal("admin", (await result.SerSystem.GetUserAsync()).Name);
        }

        [Fact]
        public async Task AWrongPassword_IsRefusedWithTheUnauthenticatedMessage_AndMarksTheSystem()
        {
            // Kept in a variable because the refusal is recorded on this same model, not only in
            // the result.
            var system = StandInSystem();

            var result = await MsaLogin(system).Run("wrong");

            Assert.False(result.Success);
            Assert.Equal(PhoenixStrings.MSALoginUnauthenticatedText, result.ErrorMessage);
            Assert.Equal(LoginStatus.Unauthorized, system.LoginStatus);
        }
    }
}
