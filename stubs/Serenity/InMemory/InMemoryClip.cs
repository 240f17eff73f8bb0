// Stand-in for the video management server's client SDK (Dranetia.Serenity): a recorded clip as the in-memory system hands it out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.InMemory
{
    /// <summary>
    /// Kept apart from the held record (SerClip), so reading the system's data never loads the WPF image types.
    /// </summary>
    internal class InMemoryClip : ISerClip
    {
        private readonly SerClip _record;

        /// <summary>
        /// The recording of the data source; it is served on the data source's streams, asked for its span.
        /// </summary>
        public InMemoryClip(SerClip record, SerDataSource dataSource)
        {
            _record = record;
            DataSourceID = dataSource.ID;
            DataInterfaces = dataSource.DataInterfaces.Select(i => (ISerDataInterface)i.ForRecording(record.Start, record.End)).ToList();
        }

        public string DataSourceID { get; }
        public string DataStorageID => _record.DataStorageID;
        public string SourceDataStorageID => _record.SourceDataStorageID;
        public string DataEncodingID => _record.DataEncodingID;
        public string StartTime => _record.StartTime;
        public string EndTime => _record.EndTime;
        public string Event => _record.Event;
        public string Framerate => _record.Framerate;
        public string MediaType => _record.MediaType;
        public IList<ISerDataInterface> DataInterfaces { get; }

        // The same recording, handed out again, is the same clip.
        public override bool Equals(object obj) => obj is InMemoryClip other && ReferenceEquals(_record, other._record);
        public override int GetHashCode() => _record.GetHashCode();

        /// <summary>
        /// The stand-in decodes no video, so it has no pictures of its recordings.
        /// </summary>
        public Task<BitmapSource> GetSnapShotAsync(DateTime time, int width) => Task.FromResult<BitmapSource>(null);

        public Task<IList<BitmapSource>> GetSnapShotsAsync(DateTime startTime, DateTime endTime, int offsetInSeconds, int width)
            => Task.FromResult<IList<BitmapSource>>(new List<BitmapSource>());
    }
}
