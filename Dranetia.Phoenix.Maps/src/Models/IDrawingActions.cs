/*
 * Contract for loading and editing one drawing, its image, its markers and its default map
 * settings asynchronously. Most operations report their outcome as a bool, and only the two
 * loading calls, GetMarkers and GetImage, take a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.Maps.Models
{
    public interface IDrawingActions
    {
        Task<IList<MapMarkerModel>> GetMarkers(CancellationToken cancellationToken);
        Task<string> GetImage(CancellationToken cancellationToken);
        Task<bool> SetImage(string fileName, DrawingImageType imageType);
        Task<bool> Save();
        Task Refresh();
        Task<bool> Delete();
        Task<bool> UpdateDrawingName(string name);
        Task<bool> AddMarker(MapMarkerModel marker);
        Task<bool> UpdateMarker(MapMarkerModel updated);
        Task<bool> DeleteMarker(MapMarkerModel deleted);
        Task<bool> UpdateDefaultSettings(ISerMapSettings mapSettings);
        /// <summary>
        /// The only synchronous member of this interface, and it returns nothing.
        /// </summary>
        void PopulateDefaultSettings(ISerMapSettings serMapSettings);
    }
}
