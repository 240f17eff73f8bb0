namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// The shared parts of the video engine.
    /// </summary>
    public interface ITucsonConfig
    {
        ITimestampProvider TimestampProvider { get; }

        IExportTo ExportDecoder { get; }
    }
}
