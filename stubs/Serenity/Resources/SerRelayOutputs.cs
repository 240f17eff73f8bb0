// Stand-in for the video management server's client SDK (Dranetia.Serenity): the relay outputs of a device of the in-memory system.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerRelayOutputs : ISerRelayOutputs
    {
        public IList<ISerRelayOutput> Relays { get; set; } = new List<ISerRelayOutput>();
    }
}
