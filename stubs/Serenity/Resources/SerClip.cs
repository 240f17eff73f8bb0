// Stand-in for the video management server's client SDK (Dranetia.Serenity): a recorded clip of a data source, held in the stand-in's data.
using System;
using System.Globalization;

namespace Dranetia.Serenity.Resources
{
    public class SerClip
    {
        public string DataStorageID { get; set; }
        public string SourceDataStorageID { get; set; }
        public string DataEncodingID { get; set; }

        /// <summary>
        /// The span recorded, in UTC.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public string StartTime => Start.ToString("o", CultureInfo.InvariantCulture);
        public string EndTime => End.ToString("o", CultureInfo.InvariantCulture);

        /// <summary>
        /// What made the recording ("alarm", "motion", "manual", "analytic", "event"; empty: timed).
        /// </summary>
        public string Event { get; set; } = string.Empty;
        public string Framerate { get; set; } = "full";
        public string MediaType { get; set; } = "video";

        public bool Overlaps(DateTime? from, DateTime? to)
        {
            return (!to.HasValue || Start <= to.Value) && (!from.HasValue || End >= from.Value);
        }
    }
}
