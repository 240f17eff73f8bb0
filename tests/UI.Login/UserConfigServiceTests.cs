using System.Collections.Generic;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Models;
using Dranetia.Phoenix.UI.Services.UserConfiguration;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The Windows user's login-window memory: the last system chosen and the systems to connect to
    /// automatically, kept in the user's settings.
    /// </summary>
    public class UserConfigServiceTests
    {
        [Fact]
        public void LastSystemAndAutoConnectSystems_AreRememberedForTheUser()
        {
            // A messenger of its own keeps this test's messages off the default one.
            var service = new UserConfigService(null, new Messenger());
            var config = new ConfigurationModel();
            var site = config.AddSite();
            site.ServerAddress = "127.0.0.1";
            site.ServerPort = 443;
            site.ConnectAutomatically = true;
            var other = config.AddSite();
            other.ServerAddress = "10.0.0.9";

            service.SaveLoginWindowSettings(true, site);
            // Only sites marked ConnectAutomatically are saved as auto-connect systems.
            Assert.True(service.SaveAutoConnectSystems(config));

            var saved = service.GetWindowsUserConfig();
            Assert.Equal("127.0.0.1", saved.LoginWindowLastSystem.ServerAddress);
            // Single fails if the other site, which is not marked, was saved too.
            var auto = Assert.Single(saved.AutoConnectSystems);
            Assert.Equal("127.0.0.1", auto.ServerAddress);
            Assert.Equal(443, auto.ServerPort);
        }

        [Fact]
        public void MsaChoice_IsStoredWithoutAnAddressAndReadBackAsMsa()
        {
            var service = new UserConfigService(null, new Messenger());

            // An MSA choice carries no server of its own.
            service.SaveLoginWindowSettings(false, new MSASystemConfigurationModel());

            var last = service.GetWindowsUserConfig().LoginWindowLastSystem;
            Assert.Equal(SystemConfigurationType.Msa, last.ConfigurationType);
            // Read back as an empty address, not as null.
            Assert.Equal(string.Empty, last.ServerAddress);
        }
    }
}
