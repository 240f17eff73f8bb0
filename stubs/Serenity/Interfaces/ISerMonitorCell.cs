// Stand-in for the video management server's client SDK (Dranetia.Serenity): a cell of a monitor and what it shows.
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMonitorCell
    {
        uint Index { get; }
        bool CanEdit { get; }
        string DataSourceId { get; set; }
        DateTime? Time { get; set; }
        double? Speed { get; set; }
        double? X { get; set; }
        double? Y { get; set; }
        double? Z { get; set; }
        double? CropWidth { get; set; }
        double? CropHeight { get; set; }
        Task<ChangeResult> SaveAsync();
        Task<ChangeResult> SaveAsyncIfNeeded();
    }
}
