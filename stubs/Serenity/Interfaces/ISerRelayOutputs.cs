// Stand-in for the video management server's client SDK (Dranetia.Serenity): the relay outputs of a device.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerRelayOutputs
    {
        IList<ISerRelayOutput> Relays { get; }
    }
}
