// Stand-in for the video management server's client SDK (Dranetia.Serenity): a monitor held by an in-memory system; saving tells every client what changed (admin/monitor_modified), deleting removes it.
using System;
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

        /// <summary>
        /// The session the monitor was last handed to: its changes are marked with its user and workstation.
        /// </summary>
        [JsonIgnore]
        internal SerUser User { get; set; }

        [JsonIgnore]
        internal string WorkstationId { get; set; }

        /// <summary>
        /// The fields as last saved.
        /// </summary>
        private SerMonitorChanges _saved;

        public string SystemId => System?.Id;
        public bool CanEdit => System != null;
        public IReadOnlyList<ISerMonitorCell> Cells => MonitorCells;

        public Task RefreshCells()
        {
            _saved = _saved ?? Fields();
            foreach (var cell in MonitorCells)
            {
                cell.Monitor = this;
                cell.KeepSaved();
            }
            return Task.CompletedTask;
        }

        public Task<SerenityResponse> SaveAsync()
        {
            var held = System != null && System.Monitors.Contains(this);
            IsDirty &= !held;
            var fields = Fields();
            if (held && _saved != null && !fields.Equals(_saved))
            {
                // A field that did not change is left out of both sides, except the number (which the client finds the
                // monitor by) and the maximized cell (which the client compares).
                AddEvent("admin/monitor_modified", new Dictionary<string, object>
                {
                    {
                        "mod_original", new SerMonitorChanges
                        {
                            Number = _saved.Number != fields.Number ? _saved.Number : null,
                            Name = _saved.Name != fields.Name ? _saved.Name : null,
                            MaximizedCell = _saved.MaximizedCell,
                            Layout = _saved.Layout != fields.Layout ? _saved.Layout : null
                        }
                    },
                    {
                        "mod_changes", new SerMonitorChanges
                        {
                            Number = fields.Number,
                            Name = _saved.Name != fields.Name ? fields.Name : null,
                            MaximizedCell = fields.MaximizedCell,
                            Layout = _saved.Layout != fields.Layout ? fields.Layout : null
                        }
                    }
                });
            }
            _saved = held ? fields : _saved;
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

        private SerMonitorChanges Fields() => new SerMonitorChanges { Number = Number, Name = Name, MaximizedCell = MaximizedCell, Layout = LayoutId(Layout) };

        /// <summary>
        /// The layout as the client reads it: a grid as "Tab{n}x{n}", a single cell as one of 1x1.
        /// </summary>
        private static string LayoutId(CellLayout layout)
        {
            var name = layout.ToString();
            if (name.StartsWith("Grid", StringComparison.Ordinal))
            {
                return "Tab" + name.Substring(4);
            }
            return layout == CellLayout.Custom ? name : "Tab1x1";
        }

        /// <summary>
        /// Every client hears of a change of the monitor through an event of the given type.
        /// </summary>
        internal void AddEvent(string situationType, Dictionary<string, object> properties)
        {
            properties["monitor_id"] = Id;
            properties["monitor_name"] = Name;
            System.AddChangeEvent(situationType, properties, User, WorkstationId);
        }

        /// <summary>
        /// Keeps the digital PTZ view of one cell (cell indexes count from 1), saved as a change of the cell.
        /// </summary>
        public async Task<bool> UpdateCellPtzPropertiesAsync(int cellIndex, double? x, double? y, double? z, double? cropWidth, double? cropHeight)
        {
            await RefreshCells();
            var cell = MonitorCells.FirstOrDefault(c => c.Index == cellIndex);
            if (cell == null)
            {
                return false;
            }
            cell.X = x;
            cell.Y = y;
            cell.Z = z;
            cell.CropWidth = cropWidth;
            cell.CropHeight = cropHeight;
            return await cell.SaveAsync();
        }
    }
}
