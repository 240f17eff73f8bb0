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

        /// <summary>
        /// Whether the text is an IPv6 address (such an address is put in brackets in a URL).
        /// </summary>
        public static bool IsIPv6(this string value)
        {
            return System.Net.IPAddress.TryParse(value ?? string.Empty, out System.Net.IPAddress address)
                   && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6;
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrWhitespace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// True unless both are equal (ordinal) or both null.
        /// </summary>
        public static bool IsDifferent(this string value, string other)
        {
            return !string.Equals(value, other);
        }

        /// <summary>
        /// The pieces between the given positions: "abcdef" split at 2 and 4 gives "ab", "cd", "ef".
        /// </summary>
        public static System.Collections.Generic.List<string> SplitByIndex(this string value, params int[] indexes)
        {
            var parts = new System.Collections.Generic.List<string>();
            var start = 0;
            foreach (var index in indexes)
            {
                parts.Add(value.Substring(start, index - start));
                start = index;
            }
            parts.Add(value.Substring(start));
            return parts;
        }

        /// <summary>
        /// Compares the way people read: "Camera 2" before "Camera 10".
        /// </summary>
        public static int NaturalCompare(this string value, string other)
        {
            return new Collections.StringNaturalComparer().Compare(value, other);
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

        /// <summary>
        /// The text with every character that a file name may not hold taken out.
        /// </summary>
        /// <summary>
        /// An IPv6 address without the brackets it may have been typed in ("[fe80::1]" gives "fe80::1");
        /// any other text stays as it is.
        /// </summary>
        public static string CleanupIpv6Address(this string value)
        {
            if (value != null && value.Length > 2 && value.StartsWith("[") && value.EndsWith("]"))
            {
                var inner = value.Substring(1, value.Length - 2);
                if (inner.IsIPv6())
                {
                    return inner;
                }
            }
            return value;
        }

        /// <summary>
        /// The text cut to at most maxLength characters.
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            return value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>
        /// Puts the text on the clipboard.
        /// </summary>
        public static void CopyToClipboard(this string value)
        {
            System.Windows.Clipboard.SetText(value ?? string.Empty);
        }

        public static string RemoveIllegalPathCharacters(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var illegal = System.IO.Path.GetInvalidFileNameChars();
            return new string(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(value, c => System.Array.IndexOf(illegal, c) < 0)));
        }

        /// <summary>
        /// The user name without the local machine's domain (".\\name" or "MACHINE\\name" give "name").
        /// </summary>
        public static string RemoveLocalDomain(this string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return userName;
            }
            foreach (var prefix in new[] { @".\", System.Environment.MachineName + @"\" })
            {
                if (userName.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))
                {
                    return userName.Substring(prefix.Length);
                }
            }
            return userName;
        }
    }
}
