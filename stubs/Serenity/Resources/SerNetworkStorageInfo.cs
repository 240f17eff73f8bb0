// Stand-in for the video management server's client SDK (Dranetia.Serenity): a network folder an export is written to.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerNetworkStorageInfo : ISerExportLocation
    {
        public string Path { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
