using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Disk
{
    public class FileIO : IFileIO
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public bool CheckDiskSpace(string directory, IEnumerable<FileInfo> files, int factor)
        {
            long needed = files.Where(f => f.Exists).Sum(f => f.Length) * factor;
            var root = Path.GetPathRoot(Path.GetFullPath(directory));
            var drive = new DriveInfo(root);
            return drive.AvailableFreeSpace >= needed;
        }
    }
}
