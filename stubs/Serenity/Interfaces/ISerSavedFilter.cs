// Stand-in for the video management server's client SDK (Dranetia.Serenity): a saved filter of the source list.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerSavedFilter
    {
        string Name { get; set; }
        string FilterText { get; set; }
        string SiteIdFilter { get; set; }
        int StatusFilter { get; set; }
        int StreamingFilter { get; set; }
        int RecordingFilter { get; set; }
        int OnScreenFilter { get; set; }
        int OnboardStorageFilter { get; set; }
        int TypeFilter { get; set; }
        List<string> TagIDs { get; set; }
    }
}
