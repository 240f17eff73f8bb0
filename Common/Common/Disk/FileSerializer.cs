using System.IO;
using Newtonsoft.Json;

namespace Dranetia.Phoenix.Common.Disk
{
    /// <summary>
    /// Writes objects to files as JSON.
    /// </summary>
    public class FileSerializer : IFileSerializer
    {
        public void Serialize<T>(T value, string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(value));
        }

        public T Deserialize<T>(string path)
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : default(T);
        }
    }
}
