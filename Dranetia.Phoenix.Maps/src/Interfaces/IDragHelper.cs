/*
 * Contract for dragging the selected map markers, given the drag start point, the current mouse
 * position and the mouse event.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Maps.Models;

namespace Dranetia.Phoenix.Maps.Interfaces
{
    public interface IDragHelper
    {
        bool HandleDrag(List<MapMarkerModel> selectedMarkers, Point fromPoint, Point currentMousePosition, MouseEventArgs e);
    }
}
