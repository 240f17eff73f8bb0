namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// Null-safe checks on strings.
    /// </summary>
    public static class StringExtensions
    {
        public static bool HasValue(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The folder path ending with a separator, so a file name can be appended.
        /// </summary>
        public static string IncludeTrailingBackslash(this string path)
        {
            if (string.IsNullOrEmpty(path) || path.EndsWith("\\") || path.EndsWith("/"))
            {
                return path;
            }

            return path + System.IO.Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Whether value is found in source under the given comparison; a null source contains nothing.
        /// </summary>
        public static bool Contains(this string source, string value, System.StringComparison comparison)
        {
            return source != null && source.IndexOf(value, comparison) >= 0;
        }
    }
}
