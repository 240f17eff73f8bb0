// Stand-in for the video management server's client SDK (Dranetia.Serenity): a clip of an export.
using System;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerExportClip
    {
        string Id { get; }
        string DataSourceId { get; set; }
        string DataSourceName { get; }
        int? DataSourceNumber { get; }
        string VideoDataSourceId { get; set; }
        string AudioDataSourceId { get; set; }
        Uri VideoUrl { get; }
        Uri AudioUrl { get; }
        RenderType RenderType { get; }
        StorageSource? DataStorageSource { get; set; }
        string DataEncodingID { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        object Clone();
    }
}
