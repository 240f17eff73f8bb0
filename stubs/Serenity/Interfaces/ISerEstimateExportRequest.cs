// Stand-in for the video management server's client SDK (Dranetia.Serenity): a request to estimate an export.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerEstimateExportRequest
    {
        List<ISerNewExportClip> Export_Clips { get; set; }
    }
}
