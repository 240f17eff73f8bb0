// Stand-in for the video management server's client SDK (Dranetia.Serenity): a saved filter of the source list.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerSavedFilter : ISerSavedFilter
    {
        public string Name { get; set; }
        public string FilterText { get; set; }
        public string SiteIdFilter { get; set; }
        public int StatusFilter { get; set; }
        public int StreamingFilter { get; set; }
        public int RecordingFilter { get; set; }
        public int OnScreenFilter { get; set; }
        public int OnboardStorageFilter { get; set; }
        public int TypeFilter { get; set; }
        public List<string> TagIDs { get; set; } = new List<string>();
    }
}
