using System.Collections.Generic;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Simple comparison helper for comparing layout lists
    /// </summary>
    class LayoutComparer : IEqualityComparer<ISerCellGridDefinition>
    {
        /// <summary>
        /// Checks if layouts are the same
        /// </summary>
        /// <param name="x">First layout</param>
        /// <param name="y">Second layout</param>
        /// <returns>Status of layouts comparison</returns>
        public bool Equals(ISerCellGridDefinition x, ISerCellGridDefinition y)
        {
            // Two layouts count as equal when their ID values match, regardless of name,
            // accessibility or cells.
            return x.ID == y.ID;
        }

        /// <summary>
        /// Returns hash code of specified object
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>Hash code for the object</returns>
        public int GetHashCode(ISerCellGridDefinition obj)
        {
            // The same hash for every layout keeps equal IDs hashing alike, so hashed lookups fall
            // back to Equals for every comparison.
            return 0;
        }
    }
}
