// Stand-in for the video management server's client SDK (Dranetia.Serenity): a clip of a new export.
using System;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerNewExportClip
    {
        string Data_Source_ID { get; set; }
        string DataEncodingID { get; set; }
        DateTime Start_Time { get; set; }
        DateTime End_Time { get; set; }
    }
}
