// Stand-in for the video management server's client SDK (Dranetia.Serenity): a request to estimate an export.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerEstimateExportRequest : ISerEstimateExportRequest
    {
        public string Format { get; set; }
        public bool Protected { get; set; }
        public List<ISerNewExportClip> Export_Clips { get; set; } = new List<ISerNewExportClip>();
    }
}
