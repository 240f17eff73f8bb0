namespace Dranetia.Phoenix.UI.Tucson.Exceptions
{
    /// <summary>
    /// Raised when the decoder ran out of disk space.
    /// </summary>
    public class DecoderOutOfDiskSpaceException : DecoderException
    {
        public DecoderOutOfDiskSpaceException(string decoderId, string message)
            : base(decoderId, message)
        {
        }
    }
}
