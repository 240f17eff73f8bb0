// Stand-in for the video management server's client SDK (Dranetia.Serenity): a cell of a monitor held by an in-memory system; saving tells every client what changed (admin/monitor_cell_modified).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerMonitorCell : ISerMonitorCell
    {
        public uint Index { get; set; }
        public string DataSourceId { get; set; }
        public DateTime? Time { get; set; }
        public double? Speed { get; set; }
        public double? X { get; set; }
        public double? Y { get; set; }
        public double? Z { get; set; }
        public double? CropWidth { get; set; }
        public double? CropHeight { get; set; }

        [JsonIgnore]
        internal SerMonitor Monitor { get; set; }

        /// <summary>
        /// The cell as last saved.
        /// </summary>
        private SerMonitorCell _saved;

        internal void KeepSaved() => _saved = _saved ?? Copy();

        private SerMonitorCell Copy() => new SerMonitorCell
        {
            Index = Index, DataSourceId = DataSourceId, Time = Time, Speed = Speed, X = X, Y = Y, Z = Z, CropWidth = CropWidth, CropHeight = CropHeight
        };

        public bool CanEdit => Monitor != null;

        /// <summary>
        /// The in-memory system keeps a cell's fields as they are set, so this checks them as a save does: a cell can
        /// show only a data source its system holds.
        /// </summary>
        public Task<ChangeResult> SaveAsyncIfNeeded() => SaveAsync();

        public Task<ChangeResult> SaveAsync()
        {
            if (Monitor?.System == null)
            {
                return Task.FromResult(new ChangeResult(false, "Not held by a system"));
            }
            if (DataSourceId != null && Monitor.System.DataSources.TrueForAll(d => d.ID != DataSourceId))
            {
                return Task.FromResult(new ChangeResult(false, "Unknown data source"));
            }
            Monitor.IsDirty = false;
            AddModifiedEvent();
            return Task.FromResult(new ChangeResult(true));
        }

        /// <summary>
        /// The fields that changed since the last save, before and after (positions as whole numbers).
        /// </summary>
        private void AddModifiedEvent()
        {
            var original = new Dictionary<string, object>();
            var changes = new Dictionary<string, object>();
            void Compare<T>(string key, T before, T after)
            {
                if (!Equals(before, after))
                {
                    original[key] = before;
                    changes[key] = after;
                }
            }
            var saved = _saved ?? new SerMonitorCell();
            Compare("data_source_id", saved.DataSourceId, DataSourceId);
            Compare("time", saved.Time, Time);
            Compare("speed", saved.Speed, Speed);
            Compare("x", Whole(saved.X), Whole(X));
            Compare("y", Whole(saved.Y), Whole(Y));
            Compare("z", Whole(saved.Z), Whole(Z));
            Compare("crop_width", saved.CropWidth, CropWidth);
            Compare("crop_height", saved.CropHeight, CropHeight);
            _saved = Copy();
            if (changes.Count > 0)
            {
                Monitor.AddEvent("admin/monitor_cell_modified", new Dictionary<string, object>
                {
                    { "monitor_cell_index", Index },
                    { "mod_original", original },
                    { "mod_changes", changes }
                });
            }
        }

        private static long? Whole(double? value) => value.HasValue ? (long?)Math.Round(value.Value) : null;
    }
}
