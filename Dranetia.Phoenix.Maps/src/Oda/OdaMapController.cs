/*
 * Implements the map controller on top of the ODA drawing SDK, rendering either a DWG file or a
 * raster image placed in an empty database. Initialize must run first: it subscribes to the map
 * settings, loads the drawing and builds the D3D image, and the other methods use the Database and
 * OdaImage it sets. In raster mode _rasterBounds is set, and marker positions are kept as
 * fractions of the image, converted to and from map units at each call; in DWG mode points pass
 * through unchanged. View calls are marshalled to the image's dispatcher, and settings changes
 * update the database and redraw.
 */
using System;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces.Custom;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Maps.Icons;
using System.Collections.Generic;
using System.Linq;
using OdDbObjectId = Teigha.TD.OdDbObjectId;
using OdDbDatabase = Teigha.TD.OdDbDatabase;

namespace Dranetia.Phoenix.Maps.Oda
{
    public class OdaMapController : CommonViewModelBase, IMapController
    {
        /// <summary>
        /// Base size factor used by Center when the settings hold a zoom level of 0.
        /// </summary>
        private const int DEFAULT_CENTER_SCALE = 10;
        /// <summary>
        /// Shared by all instances and set by the static constructor, so the SDK is bootstrapped
        /// once per process before any instance is used.
        /// </summary>
        public static OdaService OdaService { get; }

        private OdaD3DImage _odaImage;
        private OdDbDatabase _db;
        private ISerMapSettings _mapSettings;
        /// <summary>
        /// Set only when a raster image was loaded. Its presence switches every coordinate
        /// conversion, the legacy translation and the home position into raster mode.
        /// </summary>
        private Rect? _rasterBounds;

        public OdaMapController()
        {
        }

        static OdaMapController()
        {
            OdaSdkBootstrapper specifications = new OdaSdkBootstrapper();
            OdaService = specifications.OdaService;
        }

        public OdaD3DImage OdaImage
        {
            get { return _odaImage; }
            set { Set(ref _odaImage, value, false); }
        }

        private OdaDatabase Database { get; set; }

        public async Task Initialize(MapDrawingModel mapModel, ISerMapSettings mapSettings,
            CancellationToken cancellationToken)
        {
            _mapSettings = mapSettings;
            _mapSettings.PropertyChanged += MapSettings_PropertyChanged;

            // A newly chosen local file takes precedence over the cached download of the stored
            // image.
            string filePath = mapModel.HasImageFileChanged
                ? mapModel.NewImageFilePath
                : await mapModel.DrawingActions.GetImage(cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                Log.Info($"Initialization cancelled");
                return;
            }

            if (mapModel.ImageType == DrawingImageType.DWG)
            {
                // Reading a DWG runs on the thread pool. If the token is already cancelled before
                // the work starts, awaiting throws TaskCanceledException instead of reaching the
                // check below.
                _db = await Task.Run(() => OdaService.ReadFile(filePath), cancellationToken);
                Database = new OdaDatabase(_db, mapSettings);
            }
            else
            {
                _db = OdaService.CreateEmptyDb();
                Database = new OdaDatabase(_db, mapSettings);
                // The raster goes into an empty database, and its bounds in map units are kept for
                // the conversions and centering below.
                _rasterBounds = Database.LoadRasterImage(filePath);
            }
            

            if (cancellationToken.IsCancellationRequested)
            {
                Log.Info($"Initialization cancelled");
                return;
            }

            Log.Info("Setting up ODA drawing");
            OdaD3DImage drawing = new OdaD3DImage();
            drawing.Setup(_db, _mapSettings.BackgroundColor, cancellationToken);
            // OdaImage is assigned only after Setup, so settings changes arriving during setup are
            // ignored by MapSettings_PropertyChanged.
            OdaImage = drawing;

            if (_rasterBounds.HasValue)
            {
                // Fits the view to the whole raster image.
                OdaImage.Center(_rasterBounds.Value.GetCenter(), _rasterBounds.Value.Size);
            }
        }

        private void MapSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores changes until Initialize has created both the database and the image.
            if (Database == null || OdaImage == null)
            {
                return;
            }
            if (e.PropertyName == nameof(ISerMapSettings.ShowCameraNumbers) || e.PropertyName == nameof(ISerMapSettings.MarkerSize))
            {
                Database.UpdateMarkerSettings();
            } else if (e.PropertyName == nameof(ISerMapSettings.CameraNumberColor))
            {
                Database.UpdateLabelColor(_mapSettings.CameraNumberColor);
            } else if (e.PropertyName == nameof(_mapSettings.BackgroundColor))
            {
                OdaImage.SetBackgroundColor(_mapSettings.BackgroundColor);
            }

            // Redraw runs after every change that gets this far, including properties that match
            // none of the branches.
            Redraw();
        }

        private Point TransformPercentToMapScaleIfRaster(Point point)
        {
            if (!_rasterBounds.HasValue)
            {
                return point;
            }

            // Scales a fraction to map units and flips Y: with bounds 800 by 600, (0.25, 0.1)
            // becomes (200, 540).
            return new Point(
                point.X * _rasterBounds.Value.Width,
                (1 - point.Y) * _rasterBounds.Value.Height); // not sure why it behaves this way, but in other scenarios this transformation is automatically applied
        }

        private Point TransformMapScaleToPercentIfRaster(Point point)
        {
            if (!_rasterBounds.HasValue)
            {
                return point;
            }

            // Inverse of TransformPercentToMapScaleIfRaster: on an 800 by 600 raster, (200, 540)
            // returns (0.25, 0.1).
            return new Point(
                point.X / _rasterBounds.Value.Width,
                1 - point.Y / _rasterBounds.Value.Height); // not sure why it behaves this way, but in other scenarios this transformation is automatically applied
        }

        public Task AddMarker(MapMarkerModel marker, bool bulk = false)
        {
            // Must run before the conversion below, because it rewrites legacy pixel locations on
            // the model into fractions.
            TranslateOldRasterMappingCoorindateIfNeeded(marker);

            (Rect boundingRect, OdDbObjectId entityId) = Database.AddBlockReference(
                    marker.Id,
                    TransformPercentToMapScaleIfRaster(marker.Location),
                    marker.IconName.IconKey,
                    marker.Angle,
                    marker.RelatedResourceModel?.Number?.ToString());
            // The bounding rect in map units is stored on the model for hit-testing in
            // FindMarkerAtPointOnScreen.
            marker.DataObject = boundingRect;

            // Bulk adds skip the redraw, and callers then call OnAfterMarkersLoaded to draw once.
            if (!bulk)
            {
                Redraw();
            }

            return Task.CompletedTask;
        }

        private void TranslateOldRasterMappingCoorindateIfNeeded(MapMarkerModel marker)
        {
            // Old mapping was just a 2000px image with the map set in the middle, icons were all set in the middle

            if (!_rasterBounds.HasValue)
            {
                return;
            }

            // A location with both coordinates at most 1 is taken as already a fraction and left
            // alone. Because the conversion rewrites the model, a marker is translated only once.
            if (marker.Location.X <= 1 && marker.Location.Y <= 1)
            {
                return;
            }

            // Example: bounds of 1000 by 500 give a scale of 0.5, so a legacy location (990, 490)
            // becomes ((1000 * 0.5) / 1000, (500 * 0.5) / 500) = (0.5, 0.5); the angle is also
            // negated.
            double scale = Math.Max(_rasterBounds.Value.Width, _rasterBounds.Value.Height) / 2000.0;
            Point transformedLocation = new Point
            {
                X = ((marker.Location.X + 10) * scale) / _rasterBounds.Value.Width,
                Y = ((marker.Location.Y + 10) * scale) / _rasterBounds.Value.Height
            };

            marker.Location = transformedLocation;
            marker.Angle = -marker.Angle;
        }

        public Task OnAfterMarkersLoaded()
        {
            Redraw();
            return Task.CompletedTask;
        }

        public Task UpdateMarkerId(string currentId, string newId)
        {
            // Only the stored key changes; nothing is redrawn.
            Database.UpdateBlockReferenceId(currentId, newId);
            return Task.CompletedTask;
        }

        public void Zoom(bool isZoomIn)
        {
            // Dispatcher.Invoke blocks the caller until the image's thread has run the action, so
            // these view calls can come from other threads.
            OdaImage.Dispatcher.Invoke(() =>
            {
                OdaImage.Zoom(isZoomIn);
            });
        }

        public Task Center(Point newPosition)
        {
            // Example: a zoom level of 0 and a marker size of 3 give a 30 by 30 view around the
            // point; a zoom level of 4 with the same size gives 12 by 12.
            int scale = _mapSettings.MapZoomLevel == 0 ? DEFAULT_CENTER_SCALE : _mapSettings.MapZoomLevel;
            Point point = TransformPercentToMapScaleIfRaster(newPosition);
            scale *= _mapSettings.MarkerSize;

            OdaImage.Dispatcher.Invoke(() =>
            {
                OdaImage.Center(point, new Size(scale, scale));
            });

            return Task.CompletedTask;
        }

        public void Pan(Point from, Point to, bool isMouseDrag = false)
        {
            OdaImage.Dispatcher.Invoke(() =>
            {
                OdaImage.Pan(from, to);
            });
        }

        public void SetMarkerVisibility(MapMarkerModel marker, bool isVisible)
        {
            Database.SetBlockReferenceVisibility(marker.Id, isVisible);
        }

        public Point? ToMapCoordinates(Point pointRelativeToControl)
        {
            // The screen point is converted on the image's thread, and a null result is passed on
            // as null.
            Point? pointInWorld = OdaImage.Dispatcher.Invoke(() => OdaImage.ScreenToWorld(pointRelativeToControl));
            
            if (pointInWorld == null)
                return null;

            return TransformMapScaleToPercentIfRaster(pointInWorld.Value);
        }

        public Point? ToScreenCoordinates(Point pointInWorldCoordinates)
        {
            // Unlike ToMapCoordinates, no raster conversion is applied here, so the input must
            // already be in map units.
            return OdaImage.Dispatcher.Invoke(() => OdaImage.WorldToScreen(pointInWorldCoordinates));
        }

        public float GetDefaultRotation(IconTargetType targetType)
        {
            // Every target type gets a rotation of 0.
            return 0;
        }

        public Task UpdateMarker(MapMarkerModel marker)
        {
            Rect boundingRect = Database.UpdateBlockReference(marker.Id, marker.IconName.IconKey, TransformPercentToMapScaleIfRaster(marker.Location), marker.Angle);
            marker.DataObject = boundingRect;

            Redraw();

            return Task.CompletedTask;
        }

        public void Redraw()
        {
            OdaImage.Dispatcher.Invoke(() => OdaImage.Redraw());
        }

        public void Dispose()
        {
            // Releases the image, then the database, then detaches from the settings events.
            Cleanup();
            OdaImage?.Dispose();
            Database?.Dispose();
            _mapSettings.PropertyChanged -= MapSettings_PropertyChanged;
        }

        public Task RemoveMarker(string id)
        {
            Database.RemoveBlockReference(id);
            Redraw();

            return Task.CompletedTask;
        }

        public MapMarkerModel FindMarkerAtPointOnScreen(IList<MapMarkerModel> markers, Point pointOnScreen)
        {
            // Hit-testing is done in map units against the rects stored by AddMarker and
            // UpdateMarker, so no raster conversion is needed.
            var worldPoint = OdaImage.Dispatcher.Invoke(() => OdaImage.ScreenToWorld(pointOnScreen));
            if (!worldPoint.HasValue)
            {
                return null;
            }

            // Returns the first marker in list order that is not flagged Removed and whose stored
            // rect contains the point; markers without a stored Rect never match.
            return markers.FirstOrDefault(marker =>
            {
                if (marker.Status.HasFlag(MapMarkerStatus.Removed))
                {
                    return false;
                }

                return (marker.DataObject as Rect?)?.Contains(worldPoint.Value) == true;
            });
        }

        public Rect? GetMapViewBoundingBox()
        {
            // A 1 by 1 rect at the center, inflated by half the size on each side, spans the whole
            // control plus one unit. For 800 by 600 it runs from (0, 0) to (801, 601).
            Point center = new Point(OdaImage.Width / 2, OdaImage.Height / 2);
            Rect pointRect = new Rect(center, new Size(1, 1));
            pointRect.Inflate(new Size(center.X, center.Y));

            var topLeft = ToMapCoordinates(pointRect.TopLeft);
            var bottomRight = ToMapCoordinates(pointRect.BottomRight);
            if (bottomRight == null || topLeft == null)
            {
                return null;
            }

            // Building a Rect from two points takes the smallest rectangle that holds both, so the
            // raster Y flip does not produce a negative size.
            return new Rect(topLeft.Value, bottomRight.Value);
        }

        public Task GoToHomePosition()
        {
            if (Database != null && OdaImage != null)
            {
                // Raster maps fit the view to the image bounds again, while DWG maps rebuild the
                // view with Setup to reset it.
                if (_rasterBounds.HasValue)
                {
                    OdaImage.Dispatcher.Invoke(() =>
                    {
                        OdaImage.Center(_rasterBounds.Value.GetCenter(), _rasterBounds.Value.Size);
                    });
                }
                else
                {
                    OdaImage.Dispatcher.Invoke(() =>
                    {
                        OdaImage.Setup(_db, _mapSettings.BackgroundColor);
                    });
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Get bounding box in map coordinates for any screen point that the map viewport may show while rotated
        /// </summary>
        /// <param name="screenBoundingBox">Bounding box that includes top left and bottom right corners of the viewport</param>
        /// <returns>Bounding box in map coordinates that includes all</returns>
        public IEnumerable<Rect> ToBoundingRectsInMapCoordinates(Rect screenBoundingBox)
        {
            Point? topLeft = ToMapCoordinates(screenBoundingBox.TopLeft);
            Point? bottomRight = ToMapCoordinates(screenBoundingBox.BottomRight);

            if (topLeft == null || bottomRight == null)
            {
                return Enumerable.Empty<Rect>();
            }

            // Returns no rect when either corner cannot be mapped, otherwise exactly one.
            return new[] { new Rect(topLeft.Value, bottomRight.Value) };
        }
    }
}
