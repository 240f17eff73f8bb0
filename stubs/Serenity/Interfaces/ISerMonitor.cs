// Stand-in for the video management server's client SDK (Dranetia.Serenity): a monitor (a screen of cells) of a system.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMonitor
    {
        string Id { get; }
        int? Number { get; set; }
        string Name { get; set; }
        string DeviceId { get; }
        string SystemId { get; }
        bool CanEdit { get; }
        bool IsDirty { get; }
        int? MaximizedCell { get; set; }
        CellLayout Layout { get; set; }
        IReadOnlyList<ISerMonitorCell> Cells { get; }
        Task RefreshCells();
        Task<SerenityResponse> SaveAsync();
        Task<SerenityResponse> SaveAsyncIfNeeded();
        Task<bool> DeleteAsync();
        Task<bool> UpdateCellPtzPropertiesAsync(int cellIndex, double? x, double? y, double? z, double? cropWidth, double? cropHeight);
    }
}
