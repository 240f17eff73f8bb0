/*
 * Drags the PTZ view between two points given as percentages. The slide flag selects a sliding
 * move.
 */
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public interface IDragComponent : IPtzComponent
    {
        Task Drag(Point pointPercentagesStart, Point pointPercentagesEnd, bool slide);
    }
}
