using System;
using System.IO;
using System.Reflection;
using Communication.Services;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.Communication;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Util;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Xunit;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The workstation switched to shared display in the configuration (EditConfigurationViewModel saves through the
    /// LoginManager), then the communications service (006) asked to start it, on the same WorkstationData.xml.
    /// </summary>
    [Collection(WorkstationDataFile.COLLECTION)]
    public class SharedDisplaySwitchTests : IDisposable
    {
        private static readonly string ConfigFile = Path.Combine(CommonDirectories.CommonAppDataFolder, ConfigurationFileHelper.STORED_FILE_NAME);
        private readonly WorkstationDataFile _workstationData = new WorkstationDataFile();
        private readonly byte[] _originalConfig = File.Exists(ConfigFile) ? File.ReadAllBytes(ConfigFile) : null;

        [Fact]
        public void SavingSharedDisplayMode_NamesThisProgramForTheCommunicationsService()
        {
            // A client path left by an earlier installation that no longer exists.
            _workstationData.Write(WorkstationModeOption.Standard, Path.Combine(Path.GetTempPath(), "Removed", "Dranetia.Phoenix.UI.exe"));
            var loginManager = new LoginParts().NewLoginManager();

            Assert.True(loginManager.SaveConfiguration(new ConfigurationModel { WorkstationMode = WorkstationModeOption.SharedDisplayMode }));

            // The saved path is the running program's (the client's; the test domain has none), which the service starts.
            var saved = new WorkstationDataRepository().Load();
            Assert.Equal(WorkstationModeOption.SharedDisplayMode, saved.WorkstationMode);
            Assert.Equal(Assembly.GetEntryAssembly()?.Location, saved.AssemblyPath);
            Assert.True(new SharedDisplayService(new NewBackgroundThreadScheduler("SharedDisplaySwitchTests")).IsConfiguredForSharedDisplay());
        }

        public void Dispose()
        {
            _workstationData.Dispose();
            if (_originalConfig != null)
            {
                File.WriteAllBytes(ConfigFile, _originalConfig);
            }
            else
            {
                File.Delete(ConfigFile);
            }
        }
    }
}
