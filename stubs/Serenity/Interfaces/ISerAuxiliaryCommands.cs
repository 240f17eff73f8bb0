// Stand-in for the video management server's client SDK (Dranetia.Serenity): the auxiliary commands of a device.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAuxiliaryCommands
    {
        IList<ISerAuxiliaryCommand> AuxiliaryCommands { get; }
    }
}
