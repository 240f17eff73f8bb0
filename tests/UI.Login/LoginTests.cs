using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Phoenix.UI.Login.Util;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings;
using Dranetia.Phoenix.UI.Services.Registry;
using Dranetia.Phoenix.UI.Services.UserConfiguration;
using Dranetia.Serenity.Exceptions;
using GalaSoft.MvvmLight.Messaging;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// Logging in to the system of the stand-in's data file (127.0.0.1:443, admin/admin123) with the program's
    /// user login service and its collaborators (ServicesModule's classes).
    /// </summary>
    public class LoginTests
    {
        private readonly LoginParts _parts = new LoginParts();
        private readonly ILoginManager _loginManager;
        private readonly UserLoginService _service;

        public LoginTests()
        {
            var configuration = new ConfigurationModel();
            LoginParts.AddStandInSite(configuration);
            _loginManager = Substitute.For<ILoginManager>();
            _loginManager.ConfigurationModel.Returns(configuration);
            _loginManager.GetWorkstationId().Returns("workstation-1");
            _service = _parts.NewUserLoginService(_loginManager);
        }

        /// <summary>
        /// The login window offers Connect only with a user name and a password (no single sign-on here).
        /// </summary>
        [Fact]
        public void TheLoginWindowConnectsOnlyWithBothFields()
        {
            var viewModel = new LoginWindowViewModel(_loginManager, null, new WorkstationDataRepository(),
                new WindowsPerformanceSettingsManager(new List<IPerformanceOption>()), _parts.TucsonConfig, new Common.Windows.WindowsVersion(), _service,
                new SchedulerFactory(), new AssemblyVersionInformationProvider(), _parts.DecoderFactory, _parts.SingleSignOn, null,
                new UserConfigService(_parts.SecurityManager, new Messenger()), new PreLoginCheck(_parts.SingleSignOn), null,
                new RegistryService(new RegistryUtils()));

            viewModel.Username = "admin";
            Assert.True(viewModel.LoginCommand.CanExecute(new SimpleMaskedText("admin123")));
            Assert.False(viewModel.LoginCommand.CanExecute(new SimpleMaskedText(string.Empty)));
            viewModel.Username = string.Empty;
            Assert.False(viewModel.LoginCommand.CanExecute(new SimpleMaskedText("admin123")));

            // The window hears messages through the default messenger; other tests' messages are not for it.
            Messenger.Default.Unregister(viewModel);
        }

        /// <summary>
        /// The login window's path (LoginExecutor, UserLoginService) with the program's own LoginManager.
        /// </summary>
        [Fact]
        public async Task RightCredentials_ReachTheSystem_WhoseLicenceRefusal_StopsTheLogin_AndLogOffDropsTheConnection()
        {
            var loginManager = _parts.NewLoginManager();
            var site = LoginParts.AddStandInSite(loginManager.ConfigurationModel);
            // A stored workstation id, so the login writes no configuration file on this machine.
            loginManager.ConfigurationModel.WorkstationId = "workstation-1";
            var service = _parts.NewUserLoginService(loginManager);
            var executor = new LoginExecutor(loginManager, service, _parts.SingleSignOn, new PreLoginCheck(_parts.SingleSignOn),
                site, "admin", false, CancellationToken.None, new List<SystemConfigurationModel>());

            var result = await executor.Run("admin123");

            // The stand-in is reached and stays connected, but its licence answer always refuses: no user, no login.
            Assert.Null(result.Exception);
            Assert.NotNull(result.SerSystem);
            Assert.False(result.SerSystem.IsLicensed);
            Assert.Null(result.SerUser);
            Assert.False(result.Success);
            Assert.Equal(SystemConnectionState.DisconnectedLocked, result.ConnectionState);
            Assert.Same(site, result.SystemConfiguration);
            Assert.Equal("admin", result.LoginName);
            Assert.Single(_parts.Repository.ConnectionStore.GetConnectedSites());
            Assert.Null(loginManager.CurrentUser);

            await service.AttemptLogout();
            Assert.Empty(_parts.Repository.ConnectionStore.GetConnectedSites());
        }

        [Fact]
        public async Task AWrongPassword_IsRefusedWithTheSystemsMessage()
        {
            var result = await _service.AttemptLogin("admin", new SimpleMaskedText("wrong"));

            Assert.False(result.Success);
            Assert.Null(result.SerSystem);
            var refusal = Assert.IsType<SerenityException>(result.Exception);
            Assert.Equal(SerenityCode.Unauthorized, refusal.Code);
            Assert.Equal("Unauthorized: Invalid user name or password", refusal.GetDescription());
            Assert.False(_parts.Repository.ConnectionStore.GetConnectedSites().Any());
        }
    }
}
