// Stand-in for the video management server's client SDK (Dranetia.Serenity): a map (drawing) of a system.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDrawing
    {
        string ID { get; }
        string Name { get; set; }
        string Provider { get; }
        DrawingImageType ImageType { get; }
        DateTime? LastModified { get; }
        uint? BackgroundColor { get; set; }
        uint? CameraNumberColor { get; set; }
        bool? ShowCameraNumbers { get; set; }
        int? MarkerSize { get; set; }
        Task<int> GetCountOfCameras();
        Task<IList<ISerMarker>> GetMarkers(Func<PageData<ISerMarker>, bool> pageCallback = null);
        Task<ISerMarker> GetMarker(string id);
        Task<ISerMarker> AddMarker(SerNewMarker newMarker);
        Task<bool> DownloadImage(string filePath);
        Task<SerenityResponse> SetImage(string filePath, DrawingImageType imageType);
        Task<SerenityResponse> SaveAsync();
        Task Refresh();
        Task<bool> DeleteAsync();
    }
}
