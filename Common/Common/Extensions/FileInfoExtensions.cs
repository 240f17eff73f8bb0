using System.IO;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class FileInfoExtensions
    {
        public static string NameWithoutExtension(this FileInfo fileInfo)
        {
            return Path.GetFileNameWithoutExtension(fileInfo.Name);
        }

        /// <summary>
        /// The text without its last extension (".mkv"), when it has one.
        /// </summary>
        public static string RemoveFileExtension(this string fileName)
        {
            int index = fileName.LastIndexOf('.');
            return index < 0 ? fileName : fileName.Substring(0, index);
        }
    }
}
