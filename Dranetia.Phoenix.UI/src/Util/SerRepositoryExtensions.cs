/*
 * Checks whether a configured server is among the repository's connected sites.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System.Linq;

    using Dranetia.Phoenix.Common.Model;
    using Dranetia.Serenity.Interfaces;

    public static class SerRepositoryExtensions
    {
        public static bool IsSystemConnected(this ISerRepository repository, SystemConfigurationModel systemConfigurationModel)
        {
            // A site matches only when both its address and port equal the configuration's server
            // values.
            return repository.ConnectionStore.GetConnectedSites().FirstOrDefault(s => s.Address == systemConfigurationModel.ServerAddress && s.Port == systemConfigurationModel.ServerPort) != null;
        }
    }
}
