// Stand-in for the video management server's client SDK (Dranetia.Serenity): the systems a client connects to (saved in its settings).
using System.Collections.Generic;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerSystemIdentifications
    {
        public List<SerSystemIdentification> Items { get; set; } = new List<SerSystemIdentification>();
    }
}
