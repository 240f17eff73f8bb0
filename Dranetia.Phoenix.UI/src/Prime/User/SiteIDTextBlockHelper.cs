using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class SiteIDTextBlockHelper
    {
        private readonly ITextBlock _textblock;

        public SiteIDTextBlockHelper(ITextBlock textblock)
        {
            _textblock = textblock;
        }

        /// <summary>
        /// A null or empty site ID leaves the current inlines untouched.
        /// </summary>
        public void SetText(string untrimmedText, double availableWidth)
        {
            if (untrimmedText.HasValue())
            {
                var stringParts = SplitString(untrimmedText);
                var inlines = GetInlines(stringParts);
                DoTrim(untrimmedText, inlines, availableWidth);
            }
        }

        /// <summary>
        /// Splits off the first and last 9 characters. For a 20-character ID the parts are 9, 2 and
        /// 9 characters long. For 15 characters it splits at 6, giving 6 and 9, so there are two
        /// parts and no trimming. For 9 or fewer characters there is a single part.
        /// </summary>
        private List<string> SplitString(string untrimmedText)
        {
            const int idCharactersToShow = 9;

            var firstLastIndex = idCharactersToShow;
            var lastIndex = untrimmedText.Length - idCharactersToShow;
            List<string> stringParts;
            if (firstLastIndex < lastIndex)
            {
                stringParts = untrimmedText.SplitByIndex(firstLastIndex, lastIndex);
            }
            else if (lastIndex > 0)
            {
                stringParts = untrimmedText.SplitByIndex(lastIndex);
            }
            else
            {
                stringParts = new List<string> { untrimmedText };
            }

            return stringParts;
        }

        private List<Inline> GetInlines(List<string> stringParts)
        {
            // Old inlines are removed first, or repeated layout passes would append duplicates.
            _textblock.Inlines.Clear();
            var inlines = new List<Inline>();

            for (int i = 0; i <= stringParts.Count - 1; i++)
            {
                var stringPart = stringParts[i];
                Inline inline;
                if (i == stringParts.Count - 1)
                {
                    // Only the last part of the SiteID is bolded
                    inline = new Bold(new Run(stringPart));
                }
                else
                {
                    inline = new Run(stringPart);
                }
                inlines.Add(inline);
                _textblock.Inlines.Add(inline);
            }

            return inlines;
        }

        private void DoTrim(string untrimmedText, List<Inline> inlines, double availableWidth)
        {
            Run middleTextElement = null;
            // Only a three-part ID has a middle to trim. The first and last 9 characters are never
            // shortened.
            if (inlines.Count == 3)
            {
                // We want to center-trim the middle of the string
                middleTextElement = inlines[1] as Run;
            }

            if (middleTextElement != null)
            {
                var newName = middleTextElement.Text;
                //Measure text block with infinite size to get the full text width
                _textblock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // If full text is larger than the available allotted width
                // they'll be trimmed and put into the tooltip
                _textblock.ToolTip = _textblock.DesiredSize.Width > availableWidth
                    ? untrimmedText
                    : null;

                // Each pass drops one more middle character and re-measures. With the middle
                // "ABCDEF", the first pass shows "ABC...EF" and the next shows "AB...EF".
                while (_textblock.DesiredSize.Width > availableWidth)
                {
                    //find the index of the middle character
                    var range = newName.Length / 2;
                    // At a middle length of 1 the range is 0, so the middle becomes just "..." and
                    // the loop stops even if the text still does not fit.
                    if (range > 0)
                    {
                        //delete what is in the middle and replace with "..."
                        newName = newName.Remove(range, 1);
                        middleTextElement.Text = newName.Insert(range, "...");
                        _textblock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    }
                    else
                    {
                        // If trimming to minchars still didn't fit, just put "..." and put rest in tooltip
                        middleTextElement.Text = "...";
                        break;
                    }
                }

            }
        }
    }
}
