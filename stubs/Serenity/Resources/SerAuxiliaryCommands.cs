// Stand-in for the video management server's client SDK (Dranetia.Serenity): the auxiliary commands of a device of the in-memory system.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerAuxiliaryCommands : ISerAuxiliaryCommands
    {
        public IList<ISerAuxiliaryCommand> AuxiliaryCommands { get; set; } = new List<ISerAuxiliaryCommand>();
    }
}
