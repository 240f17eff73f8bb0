using System.Collections.Generic;
using System.IO;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// File system checks the client makes before writing files.
    /// </summary>
    public interface IFileIO
    {
        /// <summary>
        /// True when the drive of the directory has room for the files, their total size multiplied by the factor.
        /// </summary>
        bool CheckDiskSpace(string directory, IEnumerable<FileInfo> files, int factor);

        bool Exists(string path);

        string ReadAllText(string path);

        void WriteAllBytes(string path, byte[] bytes);

        void Copy(string sourceFileName, string destFileName, bool overwrite);

        void WriteAllText(string path, string contents);
    }
}
