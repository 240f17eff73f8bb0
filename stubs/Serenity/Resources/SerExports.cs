// Stand-in for the video management server's client SDK (Dranetia.Serenity): the export settings of a system.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerExports : ISerExports
    {
        public bool ProtectEnabled { get; set; }
        public bool ForceProtectEnabled { get; set; }
        public IList<ISerExport> Items { get; set; } = new List<ISerExport>();
    }
}
