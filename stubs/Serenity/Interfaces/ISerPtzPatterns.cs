// Stand-in for the video management server's client SDK (Dranetia.Serenity): the PTZ patterns of a camera.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerPtzPatterns
    {
        IList<SerPtzPreset> Items { get; }
        Task TriggerPattern(int index);
        Task<bool> HaltPatterns();
    }
}
