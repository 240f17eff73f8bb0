// Stand-in for Microsoft.WindowsAPICodePack-Shell: a file of the shell, for its thumbnail.
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile : IDisposable
    {
        private ShellFile(string path)
        {
            Thumbnail = new ShellThumbnail(path);
        }

        public ShellThumbnail Thumbnail { get; }

        public static ShellFile FromFilePath(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The file does not exist.", path);
            }
            return new ShellFile(path);
        }

        public void Dispose()
        {
            Thumbnail.Dispose();
        }
    }
}
