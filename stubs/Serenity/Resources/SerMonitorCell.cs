// Stand-in for the video management server's client SDK (Dranetia.Serenity): a cell of a monitor held by an in-memory system.
using System;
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

        public bool CanEdit => Monitor != null;

        /// <summary>
        /// A cell can show only a data source its system holds.
        /// </summary>
        /// <summary>
        /// The in-memory system keeps a cell's fields as they are set, so this checks them as a save does.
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
            return Task.FromResult(new ChangeResult(true));
        }
    }
}
