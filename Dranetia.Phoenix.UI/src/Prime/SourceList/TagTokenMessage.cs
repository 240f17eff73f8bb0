using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Message to handle tag token.
    /// </summary>
    internal class TagTokenMessage : MessageBase
    {
        /// <summary>
        /// Gets or sets tags.
        /// </summary>
        public IList<string> Tags { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to apply tag filter or not.
        /// </summary>
        public bool FilterList { get; set; }

        /// <summary>
        /// Initializes a new instance of the TagTokenMessage class.
        /// </summary>
        /// <param name="tags">the tags.</param>
        /// <param name="bFilter">whether to apply the tag filter.</param>
        public TagTokenMessage(IList<string> tags, bool bFilter)
        {
            // A null tags list is stored as is without a check.
            Tags = tags;
            FilterList = bFilter;
        }
    }
}
