// Stand-in for the video management server's client SDK (Dranetia.Serenity): the recording lock of a bookmark.
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerBookmarkLock : ISerBookmarkLock, IModifiableResource
    {
        public bool Enabled { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }

        [JsonIgnore]
        internal SerBookmark Bookmark { get; set; }

        /// <summary>
        /// The lock of a bookmark its system holds can be changed.
        /// </summary>
        public bool CanEdit => Bookmark?.System != null;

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
