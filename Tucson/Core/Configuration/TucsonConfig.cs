namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    public class TucsonConfig : ITucsonConfig
    {
        public TucsonConfig(ITimestampProvider timestampProvider)
        {
            TimestampProvider = timestampProvider;
            // The export decoder shares this timestamp provider.
            ExportDecoder = new ExportDecoder(timestampProvider);
        }

        public ITimestampProvider TimestampProvider { get; }

        public IExportTo ExportDecoder { get; }

        /// <summary>
        /// Empty at first; the decoder factory adds and removes its decoders here.
        /// </summary>
        public System.Collections.Generic.IList<DecoderBase> Decoders { get; } =
            new System.Collections.Generic.List<DecoderBase>();
    }
}
