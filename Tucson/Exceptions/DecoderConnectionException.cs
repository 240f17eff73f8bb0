namespace Dranetia.Phoenix.UI.Tucson.Exceptions
{
    /// <summary>
    /// Raised when the client could not connect to the decoder.
    /// </summary>
    public class DecoderConnectionException : DecoderException
    {
        public DecoderConnectionException(string decoderId, string message)
            : base(decoderId, message)
        {
        }
    }
}
