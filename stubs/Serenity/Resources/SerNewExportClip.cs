// Stand-in for the video management server's client SDK (Dranetia.Serenity): a clip of a new export.
using System;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerNewExportClip : ISerNewExportClip
    {
        public string Data_Source_ID { get; set; }
        public string DataEncodingID { get; set; }
        public DateTime Start_Time { get; set; }
        public DateTime End_Time { get; set; }
    }
}
