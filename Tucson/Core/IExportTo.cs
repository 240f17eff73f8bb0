namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Writes videos to files; each export has a handle, and reports its media time through the timestamp provider.
    /// </summary>
    public interface IExportTo
    {
        ITimestampProvider TimestampProvider { get; }

        uint Add(string inputUri, string outputPath, IReceiveExportMessages receiver);

        void Delete(uint handle);
    }
}
