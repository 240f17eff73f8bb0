/*
 * Defines the contract a map controller offers the rest of the program: setup, adding, updating
 * and removing markers, navigation, and conversion between screen and map coordinates. Controllers
 * raise property changes and are disposable. Initialize has to come before the other calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Maps.Icons;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.Maps
{
    public interface IMapController : IDisposable, INotifyPropertyChanged
    {
        Task Initialize(MapDrawingModel mapModel, ISerMapSettings mapSettings, CancellationToken cancellationToken);
        /// <summary>
        /// When bulk is omitted it is false.
        /// </summary>
        Task AddMarker(MapMarkerModel mapMarkerModel, bool bulk = false);
        Task OnAfterMarkersLoaded();
        void Zoom(bool isZoomIn);
        Task Center(System.Windows.Point newPosition);
        Task RemoveMarker(string id);
        void Pan(System.Windows.Point from, System.Windows.Point to, bool isMouseDrag = false);
        void SetMarkerVisibility(MapMarkerModel marker, bool isVisible);
        System.Windows.Point ? ToMapCoordinates(System.Windows.Point pointRelativeToControl);
        System.Windows.Point? ToScreenCoordinates(System.Windows.Point pointInWorldCoordinates);

        /// <summary>
        /// Can yield several rects; the Esri controller yields two for a box crossing ±180.
        /// </summary>
        IEnumerable<Rect> ToBoundingRectsInMapCoordinates(Rect screenBoundingBox);

        float GetDefaultRotation(IconTargetType targetType);
        Task UpdateMarker(MapMarkerModel marker);

        Task UpdateMarkerId(string currentId, string newId);
        MapMarkerModel FindMarkerAtPointOnScreen(IList<MapMarkerModel> markers, System.Windows.Point pointOnScreen);
        Rect? GetMapViewBoundingBox();

        Task GoToHomePosition();
    }
}
