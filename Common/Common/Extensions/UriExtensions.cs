using System;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class UriExtensions
    {
        /// <summary>
        /// The uri as given, with its escapes kept (ToString would unescape them).
        /// </summary>
        public static string ToUncorruptedString(this Uri uri)
        {
            return uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
        }
    }
}
