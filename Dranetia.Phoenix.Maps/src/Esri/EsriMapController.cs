/*
 * Implements IMapController on ArcGIS Runtime. It shows an OpenStreetMap basemap in an EsriMapView
 * and stores markers as point features in one in-memory table. Each marker has an id, an angle, an
 * icon key and an optional camera number, and MarkerRenderer draws it as a picture symbol chosen
 * by icon key and rotated by angle. Initialize must run first, because every other member uses the
 * view, the table or the layer it creates. Screen points are converted through the MapView and
 * projected to WGS84, so map X is longitude and map Y is latitude.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.Maps.Esri
{
    public class EsriMapController : CommonViewModelBase, IMapController, IDisposable
    {
        public Map Map { get; private set; }
        public MapDrawingModel MapModel { get; private set; }
        private ISerMapSettings MapSettings { get; set; }
        private FeatureCollectionTable MarkerTable { get; set; }
        public EsriMapView MapView { get; private set; }
        public MapViewAutomationPeer MapViewAutomationPeer { get; private set; }

        /// <summary>
        /// WKID 4326. Points built in Center, UpdateMarker and ToScreenCoordinates use it, and
        /// ToMapCoordinates projects into it.
        /// </summary>
        public readonly SpatialReference MAP_SPATIAL_REFERENCE = new SpatialReference(4326); // WGS84
        private const string MARKER_ID_FIELD_NAME = "MarkerId";
        /// <summary>
        /// Must match the "[Angle]" rotation expression in MarkerRenderer, or markers are no longer
        /// rotated.
        /// </summary>
        private const string MARKER_ANGLE_FIELD_NAME = "Angle";
        private const string MARKER_TABLE_NAME = "Marker Table";
        private const string MARKER_LAYER_NAME = "Marker Layer";
        private const string VX_CAMERA_NUMBER = "Vx Camera Number";
        private const double DEFAULT_CENTER_SCALE = 2000;
        /// <summary>
        /// Longitude limits used to cut a screen box that crosses ±180 into two map rects.
        /// </summary>
        private const double MAP_XMIN = -180; private const double MAP_XMAX = 180;

        /// <summary>
        /// Runs once for the type before the first controller is built. Catching the error keeps a
        /// failed runtime setup from turning into a TypeInitializationException on every later use
        /// of the type.
        /// </summary>
        static EsriMapController()
        {
            try
            {
                EsriRuntimeInitializer.Initialize();
            }
            catch (Exception e)
            {
                Log.Error("Error initializing ESRI runtime", e);
            }
        }

        /// <summary>
        /// Does all its work synchronously and returns a task that is already completed or
        /// cancelled. Cancellation is checked only twice: before the view is created, and before
        /// the marker layer is added. MapModel is set before either check, so Dispose can log its
        /// ID. A cancel at the second check leaves the settings subscription in place, and Dispose
        /// removes it.
        /// </summary>
        public Task Initialize(MapDrawingModel mapModel, ISerMapSettings mapSettings, CancellationToken cancellationToken)
        {
            MapModel = mapModel;
            Log.Debug("Beginning to initialize World Map " + MapModel.ID);

            if (cancellationToken.IsCancellationRequested)
            {
                Log.Info("Initialization cancelled");
                return Task.FromCanceled(cancellationToken);
            }

            MapView = new EsriMapView();
            MapViewAutomationPeer = new MapViewAutomationPeer(MapView);

            Map = new Map(Basemap.CreateOpenStreetMap());
                        
            MapView.Map = Map;

            MapSettings = mapSettings;
            // Removed again in Dispose.
            MapSettings.PropertyChanged += MapSettings_PropertyChanged;

            // Schema of the marker table. These names are the keys used by AddMarker,
            // UpdateMarker, UpdateLabels and the renderer, so they must match.
            var fields = new List<Field>
            {
                new Field(FieldType.Text, MARKER_ID_FIELD_NAME, MARKER_ID_FIELD_NAME, 1024, null, true, true),
                new Field(FieldType.Float64, MARKER_ANGLE_FIELD_NAME, MARKER_ANGLE_FIELD_NAME, 0, null, true, true),
                new Field(FieldType.Text, MarkerRenderer.RendererConstants.ICON_FIELD_NAME, MarkerRenderer.RendererConstants.ICON_FIELD_NAME, 1024, null, true, true),
                new Field(FieldType.Int32, VX_CAMERA_NUMBER, VX_CAMERA_NUMBER, 0, null, true, true)
            };

            // Point table in WGS84. The MarkerRenderer set here draws every feature in it.
            MarkerTable = new FeatureCollectionTable(fields, GeometryType.Point, MAP_SPATIAL_REFERENCE)
            {
                Title = MARKER_TABLE_NAME,
                Renderer = new MarkerRenderer(),
            };

            var fcs = new FeatureCollection(new List<FeatureCollectionTable>
            {
                MarkerTable
            });

            // Kept in a field so UpdateLabels can reach the feature layers the collection layer
            // holds.
            _markerLayer = new FeatureCollectionLayer(fcs) { Name = MARKER_LAYER_NAME };

            if (cancellationToken.IsCancellationRequested)
            {
                Log.Info("Initialization cancelled");
                return Task.FromCanceled(cancellationToken);
            }

            // Added only after the second cancellation check, so a cancelled setup never puts the
            // layer on the map.
            Map.OperationalLayers.Add(_markerLayer);

            // Applies the current label settings once. Later changes arrive through
            // MapSettings_PropertyChanged.
            UpdateLabels();

            Log.Debug("Finished initializing World Map " + MapModel.ID);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only the two label settings trigger a rebuild. Other property changes are ignored here.
        /// </summary>
        private void MapSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISerMapSettings.ShowCameraNumbers) ||
                e.PropertyName == nameof(ISerMapSettings.CameraNumberColor))
            {
                UpdateLabels();
            }
        }

        /// <summary>
        /// Rebuilds labels from scratch on each call. It clears every feature layer's definitions
        /// and switches labelling on or off. When camera numbers are shown, it adds the one
        /// definition built by FeatureLabel from the settings and the camera-number field.
        /// </summary>
        private void UpdateLabels()
        {
            bool showLabels = MapSettings.ShowCameraNumbers;
            var cameraLabel = showLabels ? new FeatureLabel(MapSettings, VX_CAMERA_NUMBER) : null;
            foreach (FeatureLayer fl in _markerLayer.Layers)
            {
                fl.LabelDefinitions.Clear();
                fl.LabelsEnabled = showLabels;
                if (showLabels)
                {
                    fl.LabelDefinitions.Add(cameraLabel.Definition);
                }
            }
        }

        /// <summary>
        /// Creates the feature from the table, so it has the table's schema. Attributes are set by
        /// field name. The point is built without an explicit spatial reference.
        /// </summary>
        public Task AddMarker(MapMarkerModel mapMarkerModel, bool bulk)
        {
            var newFeature = MarkerTable.CreateFeature();

            newFeature.SetAttributeValue(MARKER_ANGLE_FIELD_NAME, mapMarkerModel.Angle);
            newFeature.SetAttributeValue(MARKER_ID_FIELD_NAME, mapMarkerModel.Id);
            newFeature.SetAttributeValue(MarkerRenderer.RendererConstants.ICON_FIELD_NAME, mapMarkerModel.IconName.IconKey);
            // The pattern both checks the chain for null and unwraps the number. Without a number,
            // the camera-number attribute stays unset.
            if (mapMarkerModel?.RelatedResourceModel?.Number is int relatedResourceNumber)
            {
                newFeature.SetAttributeValue(VX_CAMERA_NUMBER, relatedResourceNumber);
            }

            newFeature.Geometry = new MapPoint(mapMarkerModel.Location.X, mapMarkerModel.Location.Y);
            return MarkerTable.AddFeatureAsync(newFeature);
        }

        /// <summary>
        /// Once markers are loaded, the view frames all of them through GoToHomePosition.
        /// </summary>
        public Task OnAfterMarkersLoaded() => GoToHomePosition();

        /// <summary>
        /// Zooms about the control's centre. The factor is 1.25 in and 0.8 out, so one step in and
        /// one step out cancel out (1.25 × 0.8 = 1). The work runs on the view's dispatcher.
        /// </summary>
        public void Zoom(bool isZoomIn)
        {
            var zoomFactor = isZoomIn ? 1.25 : 0.8;
            var centerPoint = new System.Windows.Point(MapView.RenderSize.Width / 2, MapView.RenderSize.Height / 2);

            MapView.Dispatcher.Invoke(() =>
            {
                MapViewAutomationPeer.Zoom(zoomFactor, centerPoint);
            });
        }
        
        /// <summary>
        /// A zoom level of 0 means unset and falls back to scale 2000; a level of 500 centres at
        /// scale 500. The point is read as longitude/latitude in WGS84. The viewpoint task made on
        /// the dispatcher is handed back to the caller.
        /// </summary>
        public Task Center(System.Windows.Point newPosition)
        {
            var scale = MapSettings.MapZoomLevel == 0 ? DEFAULT_CENTER_SCALE : MapSettings.MapZoomLevel;
            return MapView.Dispatcher.Invoke(() => MapView.SetViewpointCenterAsync(new MapPoint(newPosition.X, newPosition.Y, MAP_SPATIAL_REFERENCE), scale));
        }
        /// <summary>
        /// Moves the view only when isMouseDrag is false; a mouse drag does nothing here. The pan
        /// offset is the screen delta: from (10,10) to (30,5) pans by (20,-5).
        /// </summary>
        public void Pan(System.Windows.Point from, System.Windows.Point to, bool isMouseDrag = false)
        {
            if (!isMouseDrag)
            {
                MapView.Dispatcher.Invoke(() =>
                {
                    MapViewAutomationPeer.Pan(to.X - from.X, to.Y - from.Y);
                });
            }
        }
        /// <summary>
        /// This controller cannot hide single markers, so callers get NotSupportedException.
        /// </summary>
        public void SetMarkerVisibility(MapMarkerModel marker, bool isVisible)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null when the screen point hits no map location, or when projecting to WGS84
        /// does not give a MapPoint.
        /// </summary>
        public System.Windows.Point? ToMapCoordinates(System.Windows.Point pointRelativeToControl)
        {
            var location = MapView.ScreenToLocation(pointRelativeToControl);
            if (location == null) return null;

            var mapPoint = GeometryEngine.Project(location, MAP_SPATIAL_REFERENCE) as MapPoint;

            return mapPoint != null ? new System.Windows.Point(mapPoint.X, mapPoint.Y) : (System.Windows.Point?)null;
        }

        /// <summary>
        /// Null only when there is no MapView. Otherwise it returns the screen position
        /// LocationToScreen gives for the WGS84 point.
        /// </summary>
        public System.Windows.Point? ToScreenCoordinates(System.Windows.Point pointInWorldCoordinates) =>
            MapView?.LocationToScreen(new MapPoint(pointInWorldCoordinates.X, pointInWorldCoordinates.Y, MAP_SPATIAL_REFERENCE));

        /// <summary>
        /// PTZ icons start at 0 degrees and every other target type at 90.
        /// </summary>
        public float GetDefaultRotation(Icons.IconTargetType targetType) => targetType == Icons.IconTargetType.Ptz ? 0 : 90;

        /// <summary>
        /// Takes the drop position relative to the MapView, then converts it like any screen point.
        /// </summary>
        public System.Windows.Point? ToMapCoordinates(DragEventArgs args)
        {
            var screenCoordinates = args.GetPosition(MapView);

            return ToMapCoordinates(screenCoordinates);
        }

        /// <summary>
        /// Scans the whole table for the first feature whose id matches, replaces its icon,
        /// location (explicitly WGS84) and angle, saves it, and stops. The camera number is left as
        /// it was. An unknown id completes without changes. The Field built here only serves as the
        /// argument for reading the id.
        /// </summary>
        public async Task UpdateMarker(MapMarkerModel marker)
        {
            var idField = new Field(FieldType.Text, MARKER_ID_FIELD_NAME, MARKER_ID_FIELD_NAME, 2048, null, true, true);

            foreach (var feature in MarkerTable)
            {
                // Static string.Equals allows null on both sides, so a null marker Id matches the
                // first feature that has no id.
                if (string.Equals((string)feature.GetAttributeValue(idField), marker.Id))
                {
                    feature.SetAttributeValue(MarkerRenderer.RendererConstants.ICON_FIELD_NAME, marker.IconName.IconKey);
                    feature.Geometry = new MapPoint(marker.Location.X, marker.Location.Y, MAP_SPATIAL_REFERENCE);
                    feature.SetAttributeValue(MARKER_ANGLE_FIELD_NAME, marker.Angle);

                    await MarkerTable.UpdateFeatureAsync(feature);
                    return;
                }
            }
        }

        /// <summary>
        /// Renames a marker. Nothing happens when the current id fails HasValue or matches no
        /// feature.
        /// </summary>
        public Task UpdateMarkerId(string currentId, string newId)
        {
            var feature = GetFeatureByMarkerId(currentId);

            if (feature == null) return Task.CompletedTask;

            feature.SetAttributeValue(MARKER_ID_FIELD_NAME, newId);
            return MarkerTable.UpdateFeatureAsync(feature);
        }

        /// <summary>
        /// Unhooks the settings handler so the settings object no longer calls into this
        /// controller. The view, map and layers are not torn down here. MapModel.ID is read for the
        /// log, so MapModel must already be set.
        /// </summary>
        public void Dispose()
        {
            base.Cleanup();
            if (MapSettings != null)
            {
                MapSettings.PropertyChanged -= MapSettings_PropertyChanged;
            }
            Log.Debug("Cleaning World Map " + MapModel.ID);
        }

        /// <summary>
        /// Returns null when id fails HasValue. Otherwise it returns the first feature in table
        /// order whose id attribute has a value and equals id by ordinal, case-sensitive
        /// comparison.
        /// </summary>
        private Feature GetFeatureByMarkerId(string id)
        {
            if (!id.HasValue()) return null;

            return MarkerTable.FirstOrDefault(f =>
            {
                var markerId = f.GetAttributeValue(MARKER_ID_FIELD_NAME) as string;
                return markerId.HasValue() && id.Equals(markerId);
            });
        }

        /// <summary>
        /// Deletes the first feature with this id. An empty or unknown id completes at once.
        /// </summary>
        public Task RemoveMarker(string id)
        {
            var feature = GetFeatureByMarkerId(id);

            if (feature == null) return Task.CompletedTask;

            return MarkerTable.DeleteFeatureAsync(feature);
        }

        /// <summary>
        /// Searches the supplied model list, not the table's features, and skips models flagged
        /// Removed. Returns null when a box corner cannot be converted or no marker lies inside the
        /// box.
        /// </summary>
        public MapMarkerModel FindMarkerAtPointOnScreen(IList<MapMarkerModel> markers, System.Windows.Point pointOnScreen)
        {
            // Create a 50x50 pixel box around the point
            var pixelBoundingBox = new Rect(pointOnScreen, new Size(1, 1));
            // A 1x1 rect at (100,100) inflated by 25 on each side spans (75,75) to (126,126).
            pixelBoundingBox.Inflate(new Size(25, 25));

            // Convert the corners to map coordinates
            var topLeft = ToMapCoordinates(pixelBoundingBox.TopLeft);
            var bottomRight = ToMapCoordinates(pixelBoundingBox.BottomRight);

            if (bottomRight == null || topLeft == null) return null;

            // Rect built from two points normalises its corners. The box is therefore valid even
            // though screen Y grows downward while latitude grows upward.
            var translatedBox = new Rect(topLeft.Value, bottomRight.Value);

            Log.Debug($"Looking for marker in {translatedBox}");

            // Identify markers that make it inside of the box
            var markersInBox = markers.Where(marker => !marker.Status.HasFlag(MapMarkerStatus.Removed) && translatedBox.Contains(marker.Location)).ToList();

            // If we have only one, just return it, otherwise look for the one closest to the point clicked.
            if (markersInBox.Count == 1)
                return markersInBox.Single();

            Log.Debug($"Found {markersInBox.Count} markers in the box");

            // With several candidates, the one nearest the box centre in degrees wins. With none,
            // FirstOrDefault gives null.
            var rectCenter = translatedBox.GetCenter();

            return markersInBox
                .OrderBy(marker => marker.Location.VectorTo(rectCenter).Length)
                .FirstOrDefault();
        }

        /// <summary>
        /// Builds a box covering the whole control: a 1x1 rect at the centre, inflated by half the
        /// width and height. An 800x600 control gives (0,0) to (801,601). Returns null when a
        /// corner is off the map. Unlike ToBoundingRectsInMapCoordinates, the result is never split
        /// at ±180.
        /// </summary>
        public Rect? GetMapViewBoundingBox()
        {
            //This won't give us the entire 180..180, -180..-180; only what is shown in the control
            var centerOfControl = new System.Windows.Point(MapView.RenderSize.Width / 2, MapView.RenderSize.Height / 2);
            Rect bboxScreen = new Rect(centerOfControl, new Size(1, 1));
            bboxScreen.Inflate(new Size(centerOfControl.X, centerOfControl.Y));

            var topLeft = ToMapCoordinates(bboxScreen.TopLeft);
            var bottomRight = ToMapCoordinates(bboxScreen.BottomRight);

            if (bottomRight == null || topLeft == null) return null;

            return new Rect(topLeft.Value, bottomRight.Value);
        }

        /// <summary>
        /// Frames the combined extent of all marker geometries with 100 of padding. With no
        /// markers, or when building the extent or starting the viewpoint change throws, it returns
        /// a completed task and leaves the view as it is. Faults inside the returned task are not
        /// caught here.
        /// </summary>
        public Task GoToHomePosition()
        {
            try
            {

                var geoms = MarkerTable.Select(p => p.Geometry).ToList();

                if (geoms.Any())
                {
                    var extent = GeometryEngine.CombineExtents(geoms);

                    return
                        MapView.SetViewpointGeometryAsync(extent, 100); // 100 is a standard min that works well-ish
                }

            }
            catch (Exception e)
            {
                Log.WarnException("Exception setting initial viewpoint.", e);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns one map rect, or two when the box wraps across ±180. The list is empty when a
        /// corner cannot be converted.
        /// </summary>
        public IEnumerable<Rect> ToBoundingRectsInMapCoordinates(Rect screenBoundingBox)
        {
            var coords = new List<Rect>();

            var topLeft = ToMapCoordinates(screenBoundingBox.TopLeft);
            var bottomRight = ToMapCoordinates(screenBoundingBox.BottomRight);

            if (bottomRight == null || topLeft == null) return coords;

            if (ShouldWeSplitIntoMultipleRects(topLeft.Value, bottomRight.Value))
            {
                coords.AddRange(SplitPointsIntoMultipleRects(topLeft.Value, bottomRight.Value));
            }
            else
            {
                coords.Add(new Rect(topLeft.Value, bottomRight.Value));
            }

            return coords;
        }

        /// <summary>
        /// Normally top-left maps to a higher latitude and a lower longitude than bottom-right. A
        /// split is needed when either order is reversed. For example, a box whose left edge is at
        /// 170 and right edge at -170 has crossed the antimeridian.
        /// </summary>
        private bool ShouldWeSplitIntoMultipleRects(System.Windows.Point topLeft, System.Windows.Point bottomRight)
        {
            return (topLeft.Y < bottomRight.Y || bottomRight.X < topLeft.X);
        }

        /// <summary>
        /// Cuts the box at the antimeridian. Top-left (170,10) and bottom-right (-170,-10) give one
        /// rect over 170..180 and another over -180..-170, both spanning latitudes -10..10.
        /// </summary>
        private IEnumerable<Rect> SplitPointsIntoMultipleRects(System.Windows.Point topLeft, System.Windows.Point bottomRight)
        {
            var topLeftToRightInsideMapBounds = new System.Windows.Point(MAP_XMAX, bottomRight.Y);
            var bottomLeftToRightInsideMapBounds = new System.Windows.Point(MAP_XMIN, topLeft.Y);

            var rectTopLeftToTopRight = new Rect(topLeft, topLeftToRightInsideMapBounds);
            var rectBotLeftToBotRight = new Rect(bottomLeftToRightInsideMapBounds, bottomRight);

            return new[]
            {
                rectTopLeftToTopRight,
                rectBotLeftToBotRight
            };
        }

        #region MarkerLayer definitions

        /// <summary>
        /// Set in Initialize. UpdateLabels walks its sub-layers.
        /// </summary>
        private FeatureCollectionLayer _markerLayer;

        #endregion
    }

    /// <summary>
    /// Unique-value renderer keyed on the IconKey attribute. Each icon resource key maps to a
    /// picture symbol, and features are rotated by their Angle value.
    /// </summary>
    public class MarkerRenderer : UniqueValueRenderer
    {
        /// <summary>
        /// Filled once per process and shared by every renderer instance, so all controllers draw
        /// with the same symbol objects.
        /// </summary>
        private static readonly Dictionary<string, Symbol> Symbols = new Dictionary<string, Symbol>();

        static MarkerRenderer()
        {
            var iconResources = Icons.IconUtil.GetIncludedIconResources(false);
            foreach (var key in iconResources.Keys)
            {
                var bytes = iconResources[key];
                Symbols.Add(key, new PictureMarkerSymbol(new RuntimeImage(bytes)));
            }
        }

        public MarkerRenderer()
        {
            FieldNames.Add(RendererConstants.ICON_FIELD_NAME);
            RotationExpression = RendererConstants.ROTATION_EXPRESSION;
            // Arithmetic rotation counts counterclockwise from east. An angle of 90, the default
            // GetDefaultRotation gives non-PTZ targets, turns the symbol a quarter turn.
            RotationType = RotationType.Arithmetic;

            // Used for features whose IconKey matches no unique value. The indexer throws if the
            // "Unknown-Unselected" resource is absent, which makes the constructor fail.
            DefaultSymbol = Symbols["Unknown-Unselected"];

            foreach (var symbol in Symbols)
            {
                // One unique value per icon key. The key serves as the description, the label and
                // the matched value.
                UniqueValues.Add(new UniqueValue(symbol.Key, symbol.Key, symbol.Value, symbol.Key));
            }
        }

        public static class RendererConstants
        {
            public const string ICON_FIELD_NAME = "IconKey";
            /// <summary>
            /// Square brackets refer to the Angle attribute by its field name.
            /// </summary>
            public const string ROTATION_EXPRESSION = "[Angle]";
        }
    }
}
