namespace Dranetia.Phoenix.UI.Tucson.Exceptions
{
    /// <summary>
    /// Raised when the decoder speaks an API version the client does not support.
    /// </summary>
    public class DecoderApiVersionException : DecoderException
    {
        public DecoderApiVersionException(string decoderId, string message)
            : base(decoderId, message)
        {
        }
    }
}
