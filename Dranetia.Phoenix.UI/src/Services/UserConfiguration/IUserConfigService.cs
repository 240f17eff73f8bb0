/*
 * Reads the Windows user's configuration and saves login settings. Auto-connect systems can be
 * saved from a whole configuration model or from a list of identification infos, and both
 * overloads return a bool result. The login window's sign-on choice and selected system are saved
 * together.
 */
using Dranetia.Phoenix.UI.Login;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Services.UserConfiguration
{
    public interface IUserConfigService
    {
        WindowsUserConfigModel GetWindowsUserConfig();
        bool SaveAutoConnectSystems(ConfigurationModel configurationModel);
        bool SaveAutoConnectSystems(IList<SystemIdentificationInfo> autoConnectSystems);
        void SaveLoginWindowSettings(bool useSingleSignOn, Dranetia.Phoenix.Common.Model.SystemConfigurationModel selectedSystemConfig);
    }
}
