// Stand-in for the video management server's client SDK (Dranetia.Serenity): a client data object (JSON the client stores on the system for a user).
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDataObject
    {
        string Id { get; }
        string ClientType { get; }
        string Data { get; set; }
        string Owner { get; }
        bool CanEdit { get; }
        Task<SerenityResponse> SaveAsync();
        Task<bool> DeleteAsync();
    }
}
