// Stand-in for the video management server's client SDK (Dranetia.Serenity): the exports of a system.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerExports
    {
        bool ProtectEnabled { get; }
        bool ForceProtectEnabled { get; }
        IList<ISerExport> Items { get; }
    }
}
