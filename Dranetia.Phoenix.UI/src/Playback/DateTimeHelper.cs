/*
 * Builds culture date-format strings for the playback labels. It picks the longest of the
 * culture's own patterns that sits inside its long date pattern and has no weekday. It also gives
 * the later or earlier of two DateTimes.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Dranetia.Phoenix.UI.Playback
{
    public class DateTimeHelper
    {
        public static string GetLongDatePatternWithoutWeekday(CultureInfo cultureInfo)
        {
            string[] formats = cultureInfo.DateTimeFormat.GetAllDateTimePatterns();
            string destPattern = cultureInfo.DateTimeFormat.LongDatePattern;
            string result = string.Empty;
            foreach (string pattern in formats)
            {
                // A pattern qualifies only if it is a substring of the long date pattern and has
                // no "ddd" weekday token. The longest one wins, and a tie goes to the first
                // pattern seen.
                if (destPattern.Contains(pattern) && !pattern.Contains("ddd") && !pattern.Contains("dddd") && pattern.Length > result.Length)
                    result = pattern;
            }
            // When no pattern qualifies, the full long date pattern is returned, weekday included.
            if (string.IsNullOrEmpty(result))
                return destPattern;

            return result;
        }

        public static string GetAbbreviatedLongDatePatternWithoutWeekday(CultureInfo cultureInfo)
        {
            // Month names become abbreviations, e.g. "MMMM d, yyyy" becomes "MMM d, yyyy".
            return GetLongDatePatternWithoutWeekday(cultureInfo).Replace("MMMM", "MMM");
        }

        public static DateTime Max(DateTime dt1, DateTime dt2)
        {
            return dt1 >= dt2 ? dt1 : dt2;
        }

        public static DateTime Min(DateTime dt1, DateTime dt2)
        {
            return dt1 <= dt2 ? dt1 : dt2;
        }
    }
}
