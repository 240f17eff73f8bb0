namespace Dranetia.Phoenix.Common.Disk
{
    /// <summary>
    /// Writes objects to files and reads them back.
    /// </summary>
    public interface IFileSerializer
    {
        void Serialize<T>(T value, string path);

        T Deserialize<T>(string path);
    }
}
