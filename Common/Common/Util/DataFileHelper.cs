using System.IO;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Reads the client's small data files.
    /// </summary>
    public static class DataFileHelper
    {
        /// <summary>
        /// The text of the file, or null when it does not exist.
        /// </summary>
        public static string ReadDataFromFile(string path)
        {
            return path != null && File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>
        /// Writes the text to the file, replacing it; the folder must exist.
        /// </summary>
        public static void WriteDataToFile(string data, string path)
        {
            File.WriteAllText(path, data ?? string.Empty);
        }
    }
}
