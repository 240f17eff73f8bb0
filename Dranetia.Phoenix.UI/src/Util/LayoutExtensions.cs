/*
 * Decides whether a layout may be used, given a list of allowed layout IDs.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System.Collections.Generic;
    using Dranetia.Serenity.Interfaces.Custom;

    public static class LayoutExtensions
    {
        public static bool CheckIfAccessable(this ISerCellGridDefinition layout, List<string> accessableLayouts)
        {
            if (layout == null)
            {
                return false;
            }

            // A null or empty list means no restriction, so every non-null layout passes;
            // otherwise the layout's ID must appear in the list.
            if (accessableLayouts == null || accessableLayouts.Count == 0 || accessableLayouts.Contains(layout.ID))
            {
                return true;
            }

            return false;
        }
    }
}
