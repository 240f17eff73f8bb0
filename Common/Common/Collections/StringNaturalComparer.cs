using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// Orders strings the way people read them: runs of digits compare by their number, so "Relay 2" comes before
    /// "Relay 10"; other text compares case-insensitively. Null comes first.
    /// </summary>
    public class StringNaturalComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped, then the longer run is the larger number and
                    // equal lengths compare digit by digit: "007" against "12" gives "7" shorter
                    // than "12", so 7 first. No parsing, so runs of any length can't overflow.
                    string numberX = x.Substring(startX, i - startX).TrimStart('0');
                    string numberY = y.Substring(startY, j - startY).TrimStart('0');
                    int result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                    // Equal numbers, such as "07" and "7", go on to the rest of the text.
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    int result = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.OrdinalIgnoreCase);
                    if (result != 0)
                    {
                        return result;
                    }
                    i++;
                    j++;
                }
            }
            // All compared parts were equal: the string with less left over comes first, so
            // "Relay" precedes "Relay 2".
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
