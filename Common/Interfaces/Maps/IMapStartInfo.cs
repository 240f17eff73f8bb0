using Dranetia.Phoenix.Interfaces.Cell;

namespace Dranetia.Phoenix.Interfaces.Maps
{
    /// <summary>
    /// Starts a cell on the map with this id.
    /// </summary>
    public interface IMapStartInfo : ICellStartInfo
    {
        string ID { get; }
    }
}
