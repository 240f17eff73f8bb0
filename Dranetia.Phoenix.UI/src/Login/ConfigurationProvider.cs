/*
 * Looks up configuration held by the login manager. GetSystemConfiguration finds the connected
 * site with the given ID in the security manager's repository. It then returns the login manager's
 * site configuration that matches that site. GetOpsCenterConfiguration returns the whole
 * configuration model.
 */
using System;
using System.Linq;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Interfaces;
namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Provides access to the current configuration.
    /// </summary>
    public class ConfigurationProvider : IConfigurationProvider
    {
        private readonly ILoginManager _loginManager;
        private readonly ISerRepository _repository;

        public ConfigurationProvider(ISecurityManager securityManager, ILoginManager loginManager)
        {
            _loginManager = loginManager;
            _repository = securityManager.Repository;
        }

        public SystemConfigurationModel GetSystemConfiguration(string systemId)
        {
            if (string.IsNullOrWhiteSpace(systemId))
            {
                throw new ArgumentNullException(nameof(systemId));
            }

            // First throws InvalidOperationException when no connected site has this ID. The ID
            // comparison ignores case under the current culture.
            var system = _repository.ConnectionStore.GetConnectedSites()
                .First(s => string.Equals(s.SystemId, systemId, StringComparison.CurrentCultureIgnoreCase));

            return _loginManager.ConfigurationModel.Sites.First(s => s.MatchesSystemModel(system));
        }

        public ConfigurationModel GetOpsCenterConfiguration()
        {
            return _loginManager.ConfigurationModel;
        }
    }
}
