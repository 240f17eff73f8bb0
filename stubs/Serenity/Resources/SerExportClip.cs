// Stand-in for the video management server's client SDK (Dranetia.Serenity): a clip of an export.
using System;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources
{
    public class SerExportClip : ISerExportClip
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string DataSourceId { get; set; }
        public string DataSourceName { get; set; }
        public int? DataSourceNumber { get; set; }
        public string VideoDataSourceId { get; set; }
        public string AudioDataSourceId { get; set; }
        public Uri VideoUrl { get; set; }
        public Uri AudioUrl { get; set; }
        public RenderType RenderType { get; set; }
        public StorageSource? DataStorageSource { get; set; }
        public string DataEncodingID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public object Clone() => MemberwiseClone();
    }
}
