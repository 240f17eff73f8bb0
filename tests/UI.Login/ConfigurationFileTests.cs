using System;
using System.IO;
using System.Linq;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Xunit;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// Configuration.xml in the workstation's common folder: saved encrypted, loaded back, upgraded.
    /// </summary>
    [Collection("ConfigurationFile")]
    public class ConfigurationFileTests : IDisposable
    {
        /// <summary>
        /// All tests of the collection share this one file in the common folder. The collection
        /// keeps them from running at the same time.
        /// </summary>
        private static readonly string ConfigFile = Path.Combine(CommonDirectories.CommonAppDataFolder, ConfigurationFileHelper.STORED_FILE_NAME);
        private static readonly string DeviceIdFile = Path.Combine(CommonDirectories.CommonAppDataFolder, "DeviceId.config");

        public ConfigurationFileTests()
        {
            // Saving needs the folder, which a fresh machine may lack.
            Directory.CreateDirectory(CommonDirectories.CommonAppDataFolder);
        }

        public void Dispose()
        {
            // Deleting after each test stops a leftover file from feeding the next test's load.
            // File.Delete does not throw on a missing file.
            File.Delete(ConfigFile);
            File.Delete(DeviceIdFile);
        }

        private static ConfigurationModel NewConfiguration()
        {
            var config = new ConfigurationModel { WorkstationName = "WS-1", AdminUsername = "localadmin" };
            // The admin password is kept only as a hash, so it is set through the helper.
            ConfigurationFileHelper.UpdateAdminPasswordHash("Adm1n!", config);
            var site = config.AddSite();
            site.ServerAddress = "127.0.0.1";
            site.ServerPort = 443;
            site.UserName = "operator";
            site.UserPassword = "operator123";
            return config;
        }

        [Fact]
        public void SavedConfiguration_IsEncryptedOnDisk_AndLoadsBack()
        {
            ConfigurationFileHelper.SaveConfiguration(NewConfiguration());

            var text = File.ReadAllText(ConfigFile);
            // Neither the site password nor the admin user name may appear as plain text in the
            // file.
            Assert.DoesNotContain("operator123", text);
            Assert.DoesNotContain("localadmin", text);

            var loaded = ConfigurationFileHelper.LoadConfiguration(true);

            Assert.Equal("WS-1", loaded.WorkstationName);
            Assert.Equal("localadmin", loaded.AdminUsername);
            var site = Assert.Single(loaded.Sites);
            Assert.Equal("127.0.0.1", site.ServerAddress);
            Assert.Equal("operator", site.UserName);
            Assert.Equal("operator123", site.UserPassword);
            // The only site loaded becomes the current site.
            Assert.Same(site, loaded.CurrentSite);
            Assert.True(ConfigurationFileHelper.ValidateAdminPassword("Adm1n!", loaded));
            // The password check is case sensitive.
            Assert.False(ConfigurationFileHelper.ValidateAdminPassword("adm1n!", loaded));
        }

        [Fact]
        public void LoadConfiguration_DropsADuplicatedSystem()
        {
            var config = NewConfiguration();
            // The copy has the same address as the first site, so both entries name one system.
            var copy = new SystemConfigurationModel(config.Sites[0]) { ServerAddress = "127.0.0.1" };
            config.AddSite(copy);
            ConfigurationFileHelper.SaveConfiguration(config);

            var loaded = ConfigurationFileHelper.LoadConfiguration(true);

            // Loading keeps only one of the two entries for the same system.
            Assert.Single(loaded.Sites);
        }

        [Fact]
        public void OldPlainAdminPassword_IsTurnedIntoAHashOnLoad()
        {
            // This is an old-format file, with the admin password in plain text and no hash.
            File.WriteAllText(ConfigFile,
                "<ConfigurationModel xmlns=\"http://schemas.datacontract.org/2004/07/Dranetia.Phoenix.UI.Login\">" +
                "<AdminPassword>secret</AdminPassword><AdminUsername>admin</AdminUsername><WorkstationName>OLD</WorkstationName>" +
                "</ConfigurationModel>");

            var loaded = ConfigurationFileHelper.LoadConfiguration(true);

            Assert.Equal("OLD", loaded.WorkstationName);
            // After loading, the plain password is gone (null or empty), and the old password
            // still validates through the hash.
            Assert.Equal(string.Empty, loaded.AdminPassword ?? string.Empty);
            Assert.True(ConfigurationFileHelper.ValidateAdminPassword("secret", loaded));
            // Loading rewrites the file, so the plain password no longer appears on disk.
            Assert.DoesNotContain("secret", File.ReadAllText(ConfigFile));
        }

        [Fact]
        public void RemovingEverySite_LeavesNoCurrentSite()
        {
            var config = NewConfiguration();
            config.AddSite();
            // Adding a second site keeps the first as current.
            Assert.Same(config.Sites[0], config.CurrentSite);

            config.RemoveSites(config.Sites.ToList());

            Assert.Empty(config.Sites);
            // With no site left, CurrentSite is null rather than a removed site.
            Assert.Null(config.CurrentSite);
        }

        [Fact]
        public void UpgradeIfNeeded_MovesTheOldDeviceIdAndTheSharedDisplayName()
        {
            // This is the separate device id file that the upgrade folds into the configuration.
            File.WriteAllText(DeviceIdFile, "device-42");
            var config = NewConfiguration();
            config.WorkstationMode = WorkstationModeOption.SharedDisplayMode;
            config.ObsoleteSharedDisplayModeDisplayName = "Wall 3";

            // The upgrade uses the real file system and saves, as the reload below shows.
            ConfigurationUpgradeManager.UpgradeIfNeeded(new FileIO(), config);

            Assert.Equal("device-42", config.WorkstationId);
            Assert.Equal("Wall 3", config.WorkstationName);
            Assert.Null(config.ObsoleteSharedDisplayModeDisplayName);
            // The upgrade also turns GPU decoding on.
            Assert.True(config.EnableGpuDecoding);
            Assert.Equal("device-42", ConfigurationFileHelper.LoadConfiguration(true).WorkstationId);
        }

        [Fact]
        public void Validation_RefusesMissingFieldsWithTheModelsMessages()
        {
            var config = NewConfiguration();
            config.WorkstationName = "";

            Assert.False(config.ValidateObject());
            // GetErrors returns a non-generic sequence, hence the Cast.
            Assert.Contains("Workstation Name is required", config.GetErrors("WorkstationName").Cast<string>());

            config.WorkstationName = "WS-1";
            // Shared display mode needs its own credentials, so a missing shared user name fails
            // validation.
            config.WorkstationMode = WorkstationModeOption.SharedDisplayMode;
            Assert.True(config.IsSharedModeCredentialsRequired);
            Assert.False(config.ValidateObject());
            Assert.NotEmpty(config.GetErrors("SharedModeUsername").Cast<string>());

            // Single sign-on together with a chosen system takes the place of a shared user name.
            config.SharedModeUseSSO = true;
            config.SharedModeSystemConfig = config.Sites[0];
            Assert.True(config.ValidateObject());
        }
    }
}
