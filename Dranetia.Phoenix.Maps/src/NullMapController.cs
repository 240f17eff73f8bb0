/*
 * Implements the map controller contract with no map behind it. Every async operation returns an
 * already completed task, actions do nothing, and queries return null, zero or an empty sequence.
 * Callers can hold it in place of a real controller, such as when the drawing model is null or
 * unsupported, and still call every member safely.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Maps.Icons;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Interfaces.Custom;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.Maps
{
    public class NullMapController : CommonViewModelBase, IMapController
    {
        public Task Initialize(MapDrawingModel mapModel, ISerMapSettings mapSettings, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task AddMarker(MapMarkerModel mapMarkerModel, bool bulk = false)
        {
            return Task.CompletedTask;
        }

        public Task OnAfterMarkersLoaded()
        {
            return Task.CompletedTask;
        }

        public void Zoom(bool isZoomIn)
        {
        }

        public Task Center(Point newPosition)
        {
            return Task.CompletedTask;
        }

        public void Pan(Point from, Point to, bool isMouseDrag = false)
        {
        }

        public void SetMarkerVisibility(MapMarkerModel marker, bool isVisible)
        {
        }

        /// <summary>
        /// Null means no screen point can be turned into map coordinates, so callers must handle a
        /// missing result.
        /// </summary>
        public Point? ToMapCoordinates(Point pointRelativeToControl) => null;

        public Point? ToScreenCoordinates(Point pointInWorldCoordinates) => null;

        /// <summary>
        /// Zero gives no default rotation for any icon target type.
        /// </summary>
        public float GetDefaultRotation(IconTargetType targetType)
        {
            return 0f;
        }

        public void ShowCameraNumbers(bool showCameraNumbers)
        {
        }

        public Task UpdateMarker(MapMarkerModel marker)
        {
            return Task.CompletedTask;
        }

        public Task UpdateMarkerId(string currentId, string newId)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Dispose only runs the base view-model cleanup, because this controller holds no map
        /// resources of its own.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
        }

        public Task RemoveMarker(string id)
        {
            return Task.CompletedTask;
        }

        public MapMarkerModel FindMarkerAtPointOnScreen(IList<MapMarkerModel> markers, Point pointOnScreen) => null;

        public Rect? GetMapViewBoundingBox() => null;

        public Task GoToHomePosition()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// With an empty sequence, bounding-box searches find no boxes and select no markers.
        /// </summary>
        public IEnumerable<Rect> ToBoundingRectsInMapCoordinates(Rect screenBoundingBox)
        {
            return Enumerable.Empty<Rect>();
        }
    }
}
