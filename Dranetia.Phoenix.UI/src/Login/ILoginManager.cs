/*
 * Defines how the workstation configuration and the current user are loaded, saved and exposed.
 * LoadConfiguration returns nothing, so callers see its result only through the ConfigurationModel
 * and IsConfigured properties. The two save methods each return a bool for success. Shutdown and
 * logout are each signalled by a separate call.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login
{
    public interface ILoginManager
    {
        void LoadConfiguration();
        bool SaveConfiguration(ConfigurationModel newConfiguration);
        bool SaveSystemConfigs(IList<SystemConfigurationModel> systemConfigs);
        ConfigurationModel ConfigurationModel { get; set; }
        bool IsConfigured { get; }
        ISerUser CurrentUser { get; }
        bool IsAdminCredentials(string username, string password);
        void ApplicationShuttingDown();
        SystemModel GetCurrentSystemModel();
        void UserLoggedOut();
        string GetWorkstationId();
    }
}
