// Stand-in for the video management server's client SDK (Dranetia.Serenity): a monitor held by an in-memory system; deleting removes it.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerMonitor : ISerMonitor
    {
        public string Id { get; set; }
        public int? Number { get; set; }
        public string Name { get; set; }
        public string DeviceId { get; set; }
        public int? MaximizedCell { get; set; }
        public CellLayout Layout { get; set; }
        public List<SerMonitorCell> MonitorCells { get; set; } = new List<SerMonitorCell>();

        [JsonIgnore]
        internal SerSystemData System { get; set; }

        [JsonIgnore]
        public bool IsDirty { get; set; }

        public string SystemId => System?.Id;
        public bool CanEdit => System != null;
        public IReadOnlyList<ISerMonitorCell> Cells => MonitorCells;

        public Task RefreshCells()
        {
            foreach (var cell in MonitorCells)
            {
                cell.Monitor = this;
            }
            return Task.CompletedTask;
        }

        public Task<SerenityResponse> SaveAsync()
        {
            var held = System != null && System.Monitors.Contains(this);
            IsDirty &= !held;
            return Task.FromResult(new SerenityResponse(held, held ? null : "Unknown monitor", this));
        }

        public Task<SerenityResponse> SaveAsyncIfNeeded() => SaveAsync();

        public Task<bool> DeleteAsync()
        {
            if (System == null)
            {
                return Task.FromResult(false);
            }
            lock (System.Monitors)
            {
                return Task.FromResult(System.Monitors.RemoveAll(m => m.Id == Id) > 0);
            }
        }

        /// <summary>
        /// Keeps the digital PTZ view of one cell (cell indexes count from 1).
        /// </summary>
        public Task<bool> UpdateCellPtzPropertiesAsync(int cellIndex, double? x, double? y, double? z, double? cropWidth, double? cropHeight)
        {
            var cell = MonitorCells.FirstOrDefault(c => c.Index == cellIndex);
            if (cell == null)
            {
                return Task.FromResult(false);
            }
            cell.X = x;
            cell.Y = y;
            cell.Z = z;
            cell.CropWidth = cropWidth;
            cell.CropHeight = cropHeight;
            return Task.FromResult(true);
        }
    }
}
