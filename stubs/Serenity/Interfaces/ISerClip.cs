// Stand-in for the video management server's client SDK (Dranetia.Serenity): a recorded span of a data source.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerClip
    {
        string DataSourceID { get; }
        string DataStorageID { get; }
        string SourceDataStorageID { get; }
        string DataEncodingID { get; }
        string StartTime { get; }
        string EndTime { get; }
        string Event { get; }
        string Framerate { get; }
        string MediaType { get; }
        IList<ISerDataInterface> DataInterfaces { get; }
        Task<BitmapSource> GetSnapShotAsync(DateTime time, int width);
        Task<IList<BitmapSource>> GetSnapShotsAsync(DateTime startTime, DateTime endTime, int offsetInSeconds, int width);
    }
}
