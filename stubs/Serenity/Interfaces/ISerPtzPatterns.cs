// Stand-in for the video management server's client SDK (Dranetia.Serenity): the PTZ patterns of a camera.
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerPtzPatterns
    {
        Task<bool> HaltPatterns();
    }
}
