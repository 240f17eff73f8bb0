/*
 * Builds the IMapController that belongs to a given map drawing model.
 */
using Dranetia.Phoenix.Maps.Models;

namespace Dranetia.Phoenix.Maps
{
    public interface IMapControllerFactory
    {
        IMapController CreateController(MapDrawingModel mapModel);
    }
}
