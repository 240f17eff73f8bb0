namespace Dranetia.Phoenix.Interfaces.Streaming
{
    /// <summary>
    /// What a play request asks the decoder to do.
    /// </summary>
    public enum DecoderOperation
    {
        Play,
        Pause,
        Stepped,
        Realtime
    }
}
