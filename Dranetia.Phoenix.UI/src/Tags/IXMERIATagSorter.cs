using System.Collections;
using Dranetia.Phoenix.Common.Components.TagSelector;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Tags
{
    public class IXMERIATagSorter : IComparer
    {
        /// <summary>
        /// Implements the IComparer interface
        /// </summary>
        /// <param name="x">An instance of IXMERIATagModel, CollapsedIXMERIATagsModel, ManageTagsModel, or CollapsedManageTagsModel, all of which are derived from ISortableTag</param>
        /// <param name="y">An instance of IXMERIATagModel, CollapsedIXMERIATagsModel, ManageTagsModel, or CollapsedManageTagsModel, all of which are derived from ISortableTag</param>
        /// <returns>The integer result of comparing the names of the two tags</returns>

        public int Compare(object x, object y)
        {
            // A null name comes back for anything that is neither tag interface, and
            // string.Compare orders null before every non-null string, so unknown items sort
            // first.
            string left = GetName(x);
            string right = GetName(y);

            return string.Compare(left, right); //less than, equal to, or greater than
        }

        private string GetName(object tag)
        {
            // ISortableTag is checked first, so an object implementing both interfaces is compared
            // by its ISortableTag name.
            if (tag is ISortableTag)
            {
                return (tag as ISortableTag).Name;
            }

            if (tag is ISerTag)
            {
                return (tag as ISerTag).Name;
            }

            return null;
        }
    }
}
