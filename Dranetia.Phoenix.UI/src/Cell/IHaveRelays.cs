using Dranetia.Serenity.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Relays are fetched asynchronously, so callers await the task before the list is available.
    /// </summary>
    public interface IHaveRelays
    {
        /// <summary>
        /// Gets the relays.
        /// </summary>
        Task<IList<ISerRelayOutput>> GetRelays();
    }
}
