using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// A single asynchronous call returns both aux and relay commands.
    /// </summary>
    public interface IHaveAuxAndRelays
    {
        /// <summary>
        /// Get all aux and relay commands for this datasource
        /// </summary>
        Task<AuxAndRelayCommandsResponse> Get();
    }
}
