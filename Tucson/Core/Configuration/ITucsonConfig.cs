namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// The shared parts of the video engine.
    /// </summary>
    public interface ITucsonConfig
    {
        ITimestampProvider TimestampProvider { get; }

        IExportTo ExportDecoder { get; }

        /// <summary>
        /// The decoders connected to the workstation's monitors (kept by the decoder factory).
        /// </summary>
        System.Collections.Generic.IList<DecoderBase> Decoders { get; }
    }
}
