using System;
using System.IO;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.Common.Disk
{
    /// <summary>
    /// Keeps downloaded files in a folder under the temp path, one file a key: a key already there is
    /// served from disk, any other is downloaded first.
    /// </summary>
    public class FileCache
    {
        private readonly IFileIO _fileIo;

        public FileCache(IFileIO fileIo)
        {
            _fileIo = fileIo;
        }

        public static string CacheDirectory { get; } = Path.Combine(Path.GetTempPath(), "Dranetia", "FileCache");

        /// <summary>
        /// Returns the cached file's path, downloading it through download (given the path to write)
        /// when it is missing; null when the download wrote nothing.
        /// </summary>
        public async Task<string> Retrieve(string key, DateTime versionTime, Func<string, Task> download, string mimeType)
        {
            string path = Path.Combine(CacheDirectory, key + GetExtension(mimeType));
            if (File.Exists(path))
            {
                return path;
            }

            Directory.CreateDirectory(CacheDirectory);
            string partPath = path + ".part";
            await download(partPath);
            if (!File.Exists(partPath))
            {
                Log.Warn($"Nothing was downloaded for {key}");
                return null;
            }

            File.Copy(partPath, path, true);
            File.Delete(partPath);
            File.SetLastWriteTime(path, versionTime);
            return path;
        }

        private static string GetExtension(string mimeType)
        {
            switch (mimeType)
            {
                case "image/jpeg":
                    return ".jpg";
                case "image/png":
                    return ".png";
                case "image/x-dwg":
                    return ".dwg";
                case "application/x-esri-gdb":
                    return ".gdb";
                default:
                    return string.Empty;
            }
        }
    }
}
