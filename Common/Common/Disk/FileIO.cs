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

        public void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public FileAttributes GetAttributes(string path)
        {
            return File.GetAttributes(path);
        }

        public void SetAttributes(string path, FileAttributes attributes)
        {
            File.SetAttributes(path, attributes);
        }

        /// <summary>
        /// Whether the file can be written: it can be opened for writing, or, when it does not exist,
        /// created in its folder.
        /// </summary>
        public bool IsFileWriteable(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (File.Open(path, FileMode.Open, FileAccess.Write))
                    {
                        return true;
                    }
                }
                return IsFolderWriteable(Path.GetDirectoryName(Path.GetFullPath(path)));
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public void WriteAllText(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }

        public void WriteAllBytes(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Whether a file can be created in the folder (a probe file is created and deleted).
        /// </summary>
        public bool IsFolderWriteable(string folder)
        {
            try
            {
                var probe = Path.Combine(folder, Path.GetRandomFileName());
                using (File.Create(probe, 1, FileOptions.DeleteOnClose))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The local time the file was created.
        /// </summary>
        public System.DateTime GetCreationTime(string path)
        {
            return File.GetCreationTime(path);
        }

        /// <summary>
        /// Copies the file over the destination, off the calling thread.
        /// </summary>
        public System.Threading.Tasks.Task CopyFileAsync(string sourceFileName, string destFileName)
        {
            return System.Threading.Tasks.Task.Run(() => File.Copy(sourceFileName, destFileName, true));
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
