// Stand-in for the video management server's client SDK (Dranetia.Serenity): ids of resources that stay unique across systems.
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Utils
{
    public static class SerResourceExtensions
    {
        public static string GetUniqueId(this ISerDataSource dataSource) => MakeUniqueId(dataSource?.SystemId, dataSource?.ID);

        public static string GetUniqueId(this SerResourceRef resourceRef, string systemId) => MakeUniqueId(systemId, resourceRef?.Id);

        private static string MakeUniqueId(string systemId, string id) => $"{systemId}:{id}";
    }
}
