/*
 * Keeps the saved alias of a site equal to the name the system reports after login. Run skips two
 * special system IDs and otherwise runs CheckSystemName synchronously. CheckSystemName edits the
 * login manager's configuration model, saves it, then starts the shared alias save without
 * awaiting it.
 */
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login.PostLoginChecks
{
    public class SystemNameCheck : ISystemCheck
    {
        private readonly ILoginManager _loginManager;

        public SystemNameCheck(ILoginManager loginManager)
        {
            _loginManager = loginManager;
        }

        public Task Run(ISerSystem serSystem, string serverAddress)
        {
            // Systems with these IDs never have their alias touched.
            if (serSystem.ID == "LOCAL_ADMIN" || serSystem.ID == "MSA_MODE")
            {
                return Task.CompletedTask;
            }

            CheckSystemName(serSystem, serverAddress);
            return Task.CompletedTask;
        }

        private void CheckSystemName(ISerSystem serSystem, string serverAddress)
        {
            var systemConfigurationModel = _loginManager.ConfigurationModel.Sites.FirstOrDefault(s => s.ServerAddress == serverAddress);
            // A save only happens on a mismatch: alias "srv1" with reported name "North" becomes
            // "North", while an alias already equal to "North" causes no write.
            if (systemConfigurationModel != null && systemConfigurationModel.ServerAlias != serSystem.Name)
            {
                systemConfigurationModel.ServerAlias = serSystem.Name;
                // CurrentSite is matched by address and updated as well, so it stays in step with
                // the edited list entry.
                if (_loginManager.ConfigurationModel.CurrentSite.ServerAddress == systemConfigurationModel.ServerAddress)
                {
                    _loginManager.ConfigurationModel.CurrentSite.ServerAlias = serSystem.Name;
                }

                _loginManager.SaveConfiguration(_loginManager.ConfigurationModel);

                SharedSystemsConfigurationHelper.TrySavingAliasChanges(
                    _loginManager.ConfigurationModel.Sites.ToList(),
                    _loginManager.ConfigurationModel.SharedSystemsConfigPath)
                .RunAsync();
            }
        }
    }
}
