using Dranetia.Serenity.Interfaces;
using System.Collections.Generic;


namespace Dranetia.Phoenix.UI.Tags
{
    //
    //  This class can be passed as an equality comparer to LINQ queries in an effort to make tags found
    //  by a LINQ query be returned based on name alone.  Otherwise, they will never match due to the way
    //  the tags are created (every time the query is performed, completely new tag instances are created,
    //  causing reference equality to always fail.
    //
    internal class SerTagEqualityComparer : IEqualityComparer<ISerTag>
    {
        /// <summary>
        /// Two null tags are never equal, not even to each other, so a null on either side means no
        /// match.
        /// </summary>
        public bool Equals(ISerTag x, ISerTag y)
        {
            if (x == null || y == null)
            {
                return false;
            }

            // Tags match on exact, case-sensitive name and on both having an owner or both lacking
            // one; which owner it is does not matter.
            return x.Name.Equals(y.Name) && ((x.Owner == null && y.Owner == null) || (x.Owner != null && y.Owner != null));
        }

        public int GetHashCode(ISerTag serTag)
        {
            // A tag with no name hashes by the comparer itself, so every unnamed tag shares one
            // hash; Equals would throw on a null name anyway.
            return serTag.Name != null ? serTag.Name.GetHashCode() : base.GetHashCode();
        }
    }
}
