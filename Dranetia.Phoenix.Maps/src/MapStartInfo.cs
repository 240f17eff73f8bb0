/*
 * Holds a map's identifier, set once when built and read-only after that, for both start-info
 * interfaces.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Maps;

namespace Dranetia.Phoenix.Maps
{
    public class MapStartInfo : IMapStartInfo, ICellStartInfo
    {
        public MapStartInfo(string id)
        {
            ID = id;
        }

        public string ID { get; }
    }
}
