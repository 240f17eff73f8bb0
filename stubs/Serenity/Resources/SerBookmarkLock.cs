// Stand-in for the video management server's client SDK (Dranetia.Serenity): the recording lock of a bookmark.
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerBookmarkLock : ISerBookmarkLock
    {
        public bool Enabled { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }

        /// <summary>
        /// An enabled lock needs its start and end.
        /// </summary>
        public Task<SerenityResponse> SaveAsync()
        {
            var valid = !Enabled || (!string.IsNullOrEmpty(StartTime) && !string.IsNullOrEmpty(EndTime));
            return Task.FromResult(new SerenityResponse(valid, valid ? null : "A lock needs its start and end", this));
        }
    }
}
