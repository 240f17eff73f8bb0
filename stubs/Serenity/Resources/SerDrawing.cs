// Stand-in for the video management server's client SDK (Dranetia.Serenity): a map (drawing) held by an in-memory system, with its markers; no image is stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerDrawing : SerResourceBase, ISerDrawing
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Provider { get; set; }
        public DrawingImageType ImageType { get; set; }
        public DateTime? LastModified { get; set; }
        public uint? BackgroundColor { get; set; }
        public uint? CameraNumberColor { get; set; }
        public bool? ShowCameraNumbers { get; set; }
        public int? MarkerSize { get; set; }
        public List<SerMarker> Markers { get; set; } = new List<SerMarker>();

        /// <summary>
        /// The image or CAD file last uploaded; null when the map has none.
        /// </summary>
        [JsonIgnore]
        public byte[] ImageData { get; set; }

        [JsonIgnore]
        internal SerSystemData System { get; set; }

        /// <summary>
        /// The ids of the resources placed on the map.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<string> ResourceIds => Markers.Where(m => m.ResourceRef?.Id != null).Select(m => m.ResourceRef.Id);

        /// <summary>
        /// How many of the resources placed on the map are data sources of its system.
        /// </summary>
        public Task<int> GetCountOfCameras()
        {
            return Task.FromResult(ResourceIds.Count(id => System?.DataSources.Any(d => d.ID == id) == true));
        }

        public Task<IList<ISerMarker>> GetMarkers(Func<PageData<ISerMarker>, bool> pageCallback = null)
        {
            IList<ISerMarker> markers;
            lock (Markers)
            {
                foreach (var marker in Markers)
                {
                    marker.Drawing = this;
                    marker.EmbeddedResource = marker.EmbeddedResource ?? FindResource(marker.ResourceRef);
                }
                markers = Markers.ToList<ISerMarker>();
            }
            pageCallback?.Invoke(new PageData<ISerMarker>(markers, markers.Count, markers.Count));
            return Task.FromResult(markers);
        }

        public async Task<ISerMarker> GetMarker(string id)
        {
            return (await GetMarkers()).FirstOrDefault(m => m.Id == id);
        }

        public Task<ISerMarker> AddMarker(SerNewMarker newMarker)
        {
            var marker = new SerMarker
            {
                Id = Guid.NewGuid().ToString(),
                X = newMarker.X,
                Y = newMarker.Y,
                Direction = newMarker.Direction,
                ResourceRef = newMarker.ResourceRef,
                Drawing = this
            };
            lock (Markers)
            {
                Markers.Add(marker);
            }
            LastModified = DateTime.UtcNow;
            return Task.FromResult<ISerMarker>(marker);
        }

        internal bool Holds(SerMarker marker)
        {
            lock (Markers)
            {
                return Markers.Contains(marker);
            }
        }

        internal bool Remove(SerMarker marker)
        {
            lock (Markers)
            {
                return Markers.Remove(marker);
            }
        }

        /// <summary>
        /// Writes the uploaded image to the file; false when the map has none.
        /// </summary>
        public Task<bool> DownloadImage(string filePath)
        {
            if (ImageData == null)
            {
                return Task.FromResult(false);
            }
            File.WriteAllBytes(filePath, ImageData);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Kept apart from FindResource so that markers of other kinds never load the data source
        /// type (whose snapshot members need WPF).
        /// </summary>
        private ISerResourceBase FindDataSource(string id)
        {
            var record = System.DataSources.FirstOrDefault(d => d.ID == id);
            return record == null ? null : new InMemoryDataSource(record, System);
        }

        /// <summary>
        /// The server embeds the resource a marker refers to when the system holds it.
        /// </summary>
        private ISerResourceBase FindResource(SerResourceRef reference)
        {
            if (reference == null || System == null)
            {
                return null;
            }
            switch (reference.Type)
            {
                case "DataSource":
                    return FindDataSource(reference.Id);
                case "Drawing":
                    return System.Drawings.FirstOrDefault(d => d.ID == reference.Id);
                case "AccessPoint":
                    return System.AccessPoints.FirstOrDefault(a => a.ID == reference.Id);
                case "AlarmInput":
                    return System.AlarmInputs.FirstOrDefault(a => a.ID == reference.Id);
                default:
                    return null;
            }
        }

        public Task<SerenityResponse> SetImage(string filePath, DrawingImageType imageType)
        {
            if (!File.Exists(filePath))
            {
                return Task.FromResult(new SerenityResponse(false, $"No file {filePath}", this));
            }
            ImageData = File.ReadAllBytes(filePath);
            ImageType = imageType;
            LastModified = DateTime.UtcNow;
            return Task.FromResult(new SerenityResponse(true, null, this));
        }

        public Task<SerenityResponse> SaveAsync()
        {
            var held = System != null && System.Drawings.Contains(this);
            if (held)
            {
                LastModified = DateTime.UtcNow;
            }
            return Task.FromResult(new SerenityResponse(held, held ? null : "Unknown map", this));
        }

        public Task Refresh() => Task.CompletedTask;

        public Task<bool> DeleteAsync()
        {
            if (System == null)
            {
                return Task.FromResult(false);
            }
            lock (System.Drawings)
            {
                return Task.FromResult(System.Drawings.Remove(this));
            }
        }
    }
}
