/*
 * Walks a directory tree and returns matching directory or file paths. An
 * UnauthorizedAccessException caught at a folder turns that folder's result into an empty
 * sequence. With AllDirectories, each method recurses into every subfolder through itself, so each
 * level has its own try/catch.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public static class SafeFileEnumerator
    {
        public static IEnumerable<string> EnumerateDirectories(string parentDirectory, string searchPattern, SearchOption searchOpt)
        {
            try
            {
                var dirs = Enumerable.Empty<string>();
                if (searchOpt == SearchOption.AllDirectories)
                {
                    // Recursion visits every subfolder regardless of the pattern, which is matched
                    // against names at each level; results from subfolders come before this
                    // folder's own matches.
                    dirs = Directory.EnumerateDirectories(parentDirectory)
                                    .SelectMany(x => EnumerateDirectories(x, searchPattern, searchOpt));
                }

                return dirs.Concat(Directory.EnumerateDirectories(parentDirectory, searchPattern));
            }
            catch (System.UnauthorizedAccessException)
            {
                return Enumerable.Empty<string>();
            }
        }

        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOpt)
        {
            try
            {
                var dirs = Enumerable.Empty<string>();
                if (searchOpt == SearchOption.AllDirectories)
                {
                    dirs = Directory.EnumerateDirectories(path)
                                    .SelectMany(x => EnumerateFiles(x, searchPattern, searchOpt));
                }

                return dirs.Concat(Directory.EnumerateFiles(path, searchPattern));
            }
            catch (System.UnauthorizedAccessException)
            {
                return Enumerable.Empty<string>();
            }
        }
    }
}
