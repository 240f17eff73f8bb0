/*
 * Wraps one drawing object from the Serenity interface and exposes map operations on it: loading
 * markers and the drawing image, saving a new image, name and display settings, and adding, moving
 * and deleting markers. Every operation goes through the single drawing given at construction.
 * Image downloads go through the file cache, keyed by drawing ID and modification time. Write
 * methods report success as a bool taken from the save or delete result.
 */
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Maps.Models
{
    public class DrawingActions : IDrawingActions
    {
        private readonly ISerDrawing _serDrawing;
        private readonly FileCache _fileCache;

        public DrawingActions(ISerDrawing serDrawing, FileCache fileCache)
        {
            _serDrawing = serDrawing;
            _fileCache = fileCache;
        }

        public async Task<IList<MapMarkerModel>> GetMarkers(CancellationToken cancellationToken)
        {
            // The predicate given to the drawing returns true until the token is cancelled. After
            // the fetch, the loop checks the token again before each conversion and stops early,
            // so a cancelled call returns the markers converted so far.
            var markers = await _serDrawing.GetMarkers(pd => !cancellationToken.IsCancellationRequested);

            var result = new List<MapMarkerModel>();
            foreach (var marker in markers)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                result.Add(await marker.ToMapMarkerModel());
            }

            return result;
        }

        public Task<string> GetImage(CancellationToken cancellationToken)
        {
            // Cancellation is checked only before the cache lookup starts; a cancelled call yields
            // a completed task with a null path rather than a cancelled task.
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromResult<string>(null);
            }

            // The cache key is the drawing ID, a hyphen and the version time as a 14-digit
            // timestamp to the second, so a new modification time gives a new key and a new
            // download. With no LastModified the current time is used, giving a key that changes
            // every second.
            DateTime versionTime = _serDrawing.LastModified ?? DateTime.Now; // version it off last modified
            // GetMimeType runs before Retrieve is called, so an unsupported image type throws
            // NotImplementedException from this method directly, not from the returned task.
            return _fileCache.Retrieve($"{_serDrawing.ID}-{versionTime:yyyyMMddHHmmss}", versionTime, p => _serDrawing.DownloadImage(p), GetMimeType(_serDrawing.ImageType));
        }

        public async Task<bool> SetImage(string fileName, DrawingImageType imageType)
        {
            // The drawing is refreshed only after a successful upload, so a failed upload leaves
            // its loaded state as it was.
            bool result = (await _serDrawing.SetImage(fileName, imageType)).IsSuccess;
            if (result)
            {
                await _serDrawing.Refresh();
            }
            return result;
        }

        public async Task<bool> Save()
        {
            return (await _serDrawing.SaveAsync()).IsSuccess;
        }

        public Task Refresh()
        {
            return _serDrawing.Refresh();
        }

        public Task<bool> Delete()
        {
            return _serDrawing.DeleteAsync();
        }

        public async Task<bool> UpdateDrawingName(string name)
        {
            // The name is assigned to the drawing first and then persisted by SaveAsync; the
            // result reflects only the save.
            _serDrawing.Name = name;
            return (await _serDrawing.SaveAsync()).IsSuccess;
        }

        public async Task<bool> UpdateDefaultSettings(ISerMapSettings mapSettings)
        {
            // Copies all four display settings onto the drawing and persists them in a single
            // save.
            _serDrawing.BackgroundColor = mapSettings.BackgroundColor;
            _serDrawing.CameraNumberColor = mapSettings.CameraNumberColor;
            _serDrawing.ShowCameraNumbers = mapSettings.ShowCameraNumbers;
            _serDrawing.MarkerSize = mapSettings.MarkerSize;

            return (await _serDrawing.SaveAsync()).IsSuccess;
        }

        public void PopulateDefaultSettings(ISerMapSettings serMapSettings)
        {
            // Each drawing setting is nullable, and only those with a value overwrite the passed
            // settings, so unset ones keep whatever the settings object already held. This is the
            // reverse direction of UpdateDefaultSettings.
            if (_serDrawing.ShowCameraNumbers.HasValue)
            {
                serMapSettings.ShowCameraNumbers = _serDrawing.ShowCameraNumbers.Value;
            }

            if (_serDrawing.MarkerSize.HasValue)
            {
                serMapSettings.MarkerSize = _serDrawing.MarkerSize.Value;
            }

            if (_serDrawing.BackgroundColor.HasValue)
            {
                serMapSettings.BackgroundColor = _serDrawing.BackgroundColor.Value;
            }

            if (_serDrawing.CameraNumberColor.HasValue)
            {
                serMapSettings.CameraNumberColor = _serDrawing.CameraNumberColor.Value;
            }
        }

        public async Task<bool> AddMarker(MapMarkerModel marker)
        {
            // Location doubles are narrowed to float, and a resource reference is attached only
            // when the marker has a related resource.
            SerNewMarker newMarker = new SerNewMarker((float)marker.Location.X, (float)marker.Location.Y, marker.Angle);
            if (marker.RelatedResourceModel != null)
            {
                newMarker.ResourceRef = new SerResourceRef(marker.RelatedResourceModel.Id, marker.RelatedResourceModel.ResourceType.ToSerResourceTypeString());
            }

            ISerMarker addedMarker = await _serDrawing.AddMarker(newMarker);
            if (addedMarker != null)
            {
                // On success the ID returned by the drawing is written back into the model, so
                // later UpdateMarker and DeleteMarker calls can find it; a null result leaves the
                // ID unchanged and reports false.
                marker.Id = addedMarker.Id;
            }

            return addedMarker != null;
        }

        public async Task<bool> UpdateMarker(MapMarkerModel updated)
        {
            // The marker is fetched again by ID and its position and direction are overwritten; a
            // missing marker is logged as a warning and reported as failure.
            ISerMarker existing = await _serDrawing.GetMarker(updated.Id);
            if (existing != null)
            {
                existing.X = (float)updated.Location.X;
                existing.Y = (float)updated.Location.Y;
                existing.Direction = updated.Angle;
                return (await existing.SaveAsync()).IsSuccess;
            }
            else
            {
                Log.Warn($"Failed to find marker {updated.Id} to update");
            }

            return false;
        }

        public async Task<bool> DeleteMarker(MapMarkerModel deleted)
        {
            ISerMarker existing = await _serDrawing.GetMarker(deleted.Id);
            if (existing != null)
            {
                return await existing.DeleteAsync();
            }
            else
            {
                Log.Debug($"Failed to find marker {deleted.Id} to delete");
            }

            // A marker that cannot be found counts as already deleted, so this returns true,
            // unlike UpdateMarker.
            return true;
        }

        private string GetMimeType(DrawingImageType drawingType)
        {
            // Maps the four known image types to MIME strings for the cache; any other value
            // throws.
            switch (drawingType)
            {
                case DrawingImageType.ESRI:
                    return "application/x-esri-gdb";
                case DrawingImageType.JPG:
                    return "image/jpeg";
                case DrawingImageType.PNG:
                    return "image/png";
                case DrawingImageType.DWG:
                    return "image/x-dwg";
                default:
                    throw new NotImplementedException($"No mime type defined for {drawingType}");
            }
        }
    }
}
