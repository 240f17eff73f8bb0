// Stand-in for the video management server's client SDK (Dranetia.Serenity): a marker placed on a map, with the resource it stands for.
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMarker
    {
        string Id { get; }
        float X { get; set; }
        float Y { get; set; }
        float? Direction { get; set; }
        SerResourceRef ResourceRef { get; }
        ISerResourceBase EmbeddedResource { get; }
        Task<SerenityResponse> SaveAsync();
        Task<bool> DeleteAsync();
    }
}
