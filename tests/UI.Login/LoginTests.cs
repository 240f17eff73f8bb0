using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings;
using Dranetia.Phoenix.UI.Services.Registry;
using Dranetia.Phoenix.UI.Services.UserConfiguration;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using GalaSoft.MvvmLight.Messaging;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// Logging in to the system of the stand-in's data file (127.0.0.1:443, admin/admin123) with the program's
    /// user login service and its collaborators (ServicesModule's classes); the window, dialog and maintenance
    /// parts it only reaches on other paths stay out (no WPF under Mono).
    /// </summary>
    public class LoginTests
    {
        private readonly SerRepository _repository;
        private readonly ILoginManager _loginManager;
        private readonly SecurityManager _securityManager;
        private readonly TucsonConfig _tucsonConfig = new TucsonConfig(new TimestampProvider());
        private readonly DecoderFactory _decoderFactory;
        private readonly SingleSignOnService _singleSignOnService;
        private readonly UserLoginService _service;

        public LoginTests()
        {
            var clientFactory = new SerClientFactory();
            _repository = new SerRepository(new SerenityConnectionStore(clientFactory));
            var configuration = new ConfigurationModel();
            var site = configuration.AddSite();
            site.ServerAddress = "127.0.0.1";
            site.ServerPort = 443;
            site.ServerUseSSL = true;
            _loginManager = Substitute.For<ILoginManager>();
            _loginManager.ConfigurationModel.Returns(configuration);
            _loginManager.GetWorkstationId().Returns("workstation-1");
            _securityManager = new SecurityManager(_repository);
            _decoderFactory = new DecoderFactory(_tucsonConfig);
            _singleSignOnService = new SingleSignOnService(new LoginTester(clientFactory));

            _service = new UserLoginService(_repository, _loginManager, _securityManager, null, new Messenger(), _decoderFactory,
                null, new Lazy<IGlobalWindowManager>(() => null), null, clientFactory, _singleSignOnService, null);
        }

        /// <summary>
        /// The login window offers Connect only with a user name and a password (no single sign-on here).
        /// </summary>
        [Fact]
        public void TheLoginWindowConnectsOnlyWithBothFields()
        {
            var messenger = new Messenger();
            var viewModel = new LoginWindowViewModel(_loginManager, null, new WorkstationDataRepository(),
                new WindowsPerformanceSettingsManager(new List<IPerformanceOption>()), _tucsonConfig, new Common.Windows.WindowsVersion(), _service,
                new SchedulerFactory(), new AssemblyVersionInformationProvider(), _decoderFactory, _singleSignOnService, null,
                new UserConfigService(_securityManager, messenger), new PreLoginCheck(_singleSignOnService), null,
                new RegistryService(new RegistryUtils()));

            viewModel.Username = "admin";
            Assert.True(viewModel.LoginCommand.CanExecute(new SimpleMaskedText("admin123")));
            Assert.False(viewModel.LoginCommand.CanExecute(new SimpleMaskedText(string.Empty)));
            viewModel.Username = string.Empty;
            Assert.False(viewModel.LoginCommand.CanExecute(new SimpleMaskedText("admin123")));
        }

        [Fact]
        public async Task RightCredentials_ReachTheSystem_WhoseLicenceRefuses_AndLogOffDropsTheConnection()
        {
            var result = await _service.AttemptLogin("admin", new SimpleMaskedText("admin123"));

            // The stand-in's licence answer always refuses: the system is reached, the login does not complete.
            Assert.Null(result.Exception);
            Assert.NotNull(result.SerSystem);
            Assert.False(result.SerSystem.IsLicensed);
            Assert.False(result.Success);
            Assert.Single(_repository.ConnectionStore.GetConnectedSites());

            await _service.AttemptLogout();
            Assert.Empty(_repository.ConnectionStore.GetConnectedSites());
        }

        [Theory]
        [InlineData("admin", "wrong")]
        [InlineData("admin", "")]
        [InlineData("", "admin123")]
        public async Task AWrongOrEmptyField_IsRefusedWithTheSystemsMessage(string userName, string password)
        {
            var result = await _service.AttemptLogin(userName, new SimpleMaskedText(password));

            Assert.False(result.Success);
            Assert.Null(result.SerSystem);
            var refusal = Assert.IsType<SerenityException>(result.Exception);
            Assert.Equal(SerenityCode.Unauthorized, refusal.Code);
            Assert.Equal("Unauthorized: Invalid user name or password", refusal.GetDescription());
            Assert.False(_repository.ConnectionStore.GetConnectedSites().Any());
        }
    }
}
