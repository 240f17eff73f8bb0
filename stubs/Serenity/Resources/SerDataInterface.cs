// Stand-in for the video management server's client SDK (Dranetia.Serenity): a stream endpoint of a data source, as the in-memory system's data file holds it.
using System;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerDataInterface : ISerDataInterface
    {
        public string EndPoint { get; set; }
        public StreamProtocol Protocol { get; set; } = StreamProtocol.Rtsp;
        public StreamOrdinal? Ordinal { get; set; }
        public bool IsMulticast { get; set; }
        public bool IsTranscoded { get; set; }
        public int? Bitrate { get; set; }
        public double? Framerate { get; set; }
        public int? XResolution { get; set; }
        public int? YResolution { get; set; }

        /// <summary>
        /// The same stream of the recording of the span: its endpoint asks for that span.
        /// </summary>
        internal SerDataInterface ForRecording(DateTime start, DateTime end)
        {
            var recording = (SerDataInterface)MemberwiseClone();
            var separator = EndPoint != null && EndPoint.Contains("?") ? "&" : "?";
            recording.EndPoint = $"{EndPoint}{separator}start={start:yyyyMMdd'T'HHmmss'Z'}&end={end:yyyyMMdd'T'HHmmss'Z'}";
            recording.IsMulticast = false;
            return recording;
        }

        public override string ToString() => $"{Protocol} {Ordinal} {EndPoint}";
    }
}
