using System;

namespace Dranetia.Phoenix.UI.Tucson.Exceptions
{
    /// <summary>
    /// A fault of a video decoder; DecoderId names the decoder.
    /// </summary>
    public class DecoderException : Exception
    {
        public DecoderException(string decoderId, string message)
            : base(message)
        {
            DecoderId = decoderId;
        }

        public string DecoderId { get; }
    }
}
