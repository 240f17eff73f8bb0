// Stand-in for the video management server's client SDK (Dranetia.Serenity): a marker held by an in-memory drawing.
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerMarker : SerResourceBase, ISerMarker
    {
        public string Id { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float? Direction { get; set; }
        public SerResourceRef ResourceRef { get; set; }

        /// <summary>
        /// The referenced resource as the server embeds it in the marker; null when the drawing does
        /// not hold it.
        /// </summary>
        [JsonIgnore]
        public ISerResourceBase EmbeddedResource { get; set; }

        [JsonIgnore]
        internal SerDrawing Drawing { get; set; }

        /// <summary>
        /// The marker is the drawing's own object, so its values are already stored; a marker that
        /// was deleted cannot be saved.
        /// </summary>
        public Task<SerenityResponse> SaveAsync()
        {
            bool held = Drawing != null && Drawing.Holds(this);
            return Task.FromResult(new SerenityResponse(held, held ? null : $"Marker {Id} not found", this));
        }

        public Task<bool> DeleteAsync()
        {
            return Task.FromResult(Drawing != null && Drawing.Remove(this));
        }
    }
}
