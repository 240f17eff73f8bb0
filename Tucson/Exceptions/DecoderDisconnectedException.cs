namespace Dranetia.Phoenix.UI.Tucson.Exceptions
{
    /// <summary>
    /// Raised when the decoder connection was lost.
    /// </summary>
    public class DecoderDisconnectedException : DecoderException
    {
        public DecoderDisconnectedException(string decoderId, string message)
            : base(decoderId, message)
        {
        }
    }
}
