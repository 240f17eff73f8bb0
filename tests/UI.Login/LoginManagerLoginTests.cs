using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Phoenix.UI.Login.Util;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The login window's path (LoginExecutor, UserLoginService) with the program's own LoginManager, built from the
    /// collaborators ServicesModule registers; only the window manager, dispatcher and dialog service (WPF) stay out.
    /// </summary>
    public class LoginManagerLoginTests
    {
        [Fact]
        public async Task LoginThroughTheLoginManager_ConnectsTheSystem_WhoseLicenceRefusal_StopsTheLogin()
        {
            var clientFactory = new SerClientFactory();
            var repository = new SerRepository(new SerenityConnectionStore(clientFactory));
            var securityManager = new SecurityManager(repository);
            var decoderFactory = new DecoderFactory(new TucsonConfig(new TimestampProvider()));
            var loginManager = new LoginManager(new Orchestrator(decoderFactory), securityManager, new WorkstationDataRepository(),
                new NtpHelper(new RegistryUtils()), null, new Lazy<IGlobalWindowManager>(() => null), new SchedulerFactory(), null);
            var site = loginManager.ConfigurationModel.AddSite();
            site.ServerAddress = "127.0.0.1";
            site.ServerPort = 443;
            site.ServerUseSSL = true;
            // A stored workstation id, so the login writes no configuration file on this machine.
            loginManager.ConfigurationModel.WorkstationId = "workstation-1";
            var singleSignOnService = new SingleSignOnService(new LoginTester(clientFactory));
            var userLoginService = new UserLoginService(repository, loginManager, securityManager, null, new Messenger(), decoderFactory,
                null, new Lazy<IGlobalWindowManager>(() => null), null, clientFactory, singleSignOnService, null);
            var executor = new LoginExecutor(loginManager, userLoginService, singleSignOnService, new PreLoginCheck(singleSignOnService),
                site, "admin", false, CancellationToken.None, new List<SystemConfigurationModel>());

            var result = await executor.Run("admin123");

            // The stand-in is reached and stays connected, but its licence refuses: no user, no login.
            Assert.Null(result.Exception);
            Assert.NotNull(result.SerSystem);
            Assert.False(result.SerSystem.IsLicensed);
            Assert.Null(result.SerUser);
            Assert.False(result.Success);
            Assert.Equal(SystemConnectionState.DisconnectedLocked, result.ConnectionState);
            Assert.Same(site, result.SystemConfiguration);
            Assert.Equal("admin", result.LoginName);
            Assert.Single(repository.ConnectionStore.GetConnectedSites());
            Assert.Null(loginManager.CurrentUser);
        }
    }
}
