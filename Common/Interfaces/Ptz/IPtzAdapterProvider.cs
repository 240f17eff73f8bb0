using System.Threading.Tasks;

namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// Hands out the PTZ adapter of a camera, from the cache or fresh from the server.
    /// </summary>
    public interface IPtzAdapterProvider
    {
        Task<IPtzAdapter> GetPtzAdapterFromCache();

        Task<IPtzAdapter> GetPtzAdapter();

        Task<IPtzAdapter> GetPtzAdapterDirect();
    }
}
