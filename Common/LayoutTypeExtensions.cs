using System;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Serenity.Enums;

namespace Dranetia.Phoenix
{
    /// <summary>
    /// Converts between the client's layout types, the ids of the grid layouts ("Tab2x2" is the
    /// grid of 2 x 2 cells) and the layouts the system gives its monitors.
    /// </summary>
    public static class LayoutTypeExtensions
    {
        /// <summary>
        /// Gives the cells per side of a square grid type, or 0 for any other type. Several types
        /// share a width: ONE_CELL and Layout_1x1x00 to Layout_1x1x02 are all 1.
        /// </summary>
        private static int GridWidth(LayoutType layoutType)
        {
            switch (layoutType)
            {
                case LayoutType.ONE_CELL: return 1;
                case LayoutType.FOUR_CELL: return 2;
                case LayoutType.NINE_CELL: return 3;
                case LayoutType.SIXTEEN_CELL: return 4;
                case LayoutType.TWENTY_FIVE_CELL: return 5;
                case LayoutType.THIRTY_SIX_CELL: return 6;
                case LayoutType.FORTY_NINE_CELL: return 7;
                case LayoutType.SIXTY_FOUR_CELL: return 8;
                case LayoutType.EIGHTY_ONE_CELL: return 9;
                case LayoutType.Layout_1x1x00:
                case LayoutType.Layout_1x1x01:
                case LayoutType.Layout_1x1x02: return 1;
                case LayoutType.Layout_2x2x00: return 2;
                case LayoutType.Layout_7x7x01: return 7;
                case LayoutType.Layout_10x10x01: return 10;
                case LayoutType.Layout_13x13x00: return 13;
                // 0 marks "no square grid": ToLayoutTypeString then falls back to the type's name,
                // and ToCellLayout returns Custom.
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the first type in Enum.GetValues order (by underlying value) with this width. On
        /// a tie, the lowest value wins, so "Tab1x1" gives whichever 1-wide type has the lowest
        /// value.
        /// </summary>
        private static LayoutType FromGridWidth(int width)
        {
            foreach (LayoutType layoutType in Enum.GetValues(typeof(LayoutType)))
            {
                if (GridWidth(layoutType) == width)
                {
                    return layoutType;
                }
            }
            // Reached when no type has this width, e.g. for "Tab11x11".
            return LayoutType.CustomLayout;
        }

        /// <summary>
        /// The id of the layout of the type: "Tab{n}x{n}" for the square grids, else its name.
        /// </summary>
        public static string ToLayoutTypeString(this LayoutType layoutType)
        {
            int width = GridWidth(layoutType);
            // For example, NINE_CELL gives "Tab3x3" and Layout_13x13x00 gives "Tab13x13", while
            // CustomLayout gives "CustomLayout".
            return width > 0 ? "Tab" + width + "x" + width : layoutType.ToString();
        }

        /// <summary>
        /// The type of a layout id or layout type name; CustomLayout when it names none.
        /// </summary>
        public static LayoutType ToLayoutType(this string layoutId)
        {
            if (!string.IsNullOrEmpty(layoutId))
            {
                // Only an id starting with "Tab" (case-sensitive) is split: "Tab4x4" gives the
                // parts "4" and "4".
                var parts = layoutId.StartsWith("Tab", StringComparison.Ordinal) ? layoutId.Substring(3).Split('x') : null;
                // The two parts must be the same text, so "Tab2x3" and "Tab02x2" fall through to
                // the name parse and end as CustomLayout.
                if (parts != null && parts.Length == 2 && parts[0] == parts[1] && int.TryParse(parts[0], out int width))
                {
                    return FromGridWidth(width);
                }
                // Enum.TryParse also accepts numbers such as "7" and is case-sensitive here;
                // IsDefined rejects numbers that name no member.
                if (Enum.TryParse(layoutId, out LayoutType layoutType) && Enum.IsDefined(typeof(LayoutType), layoutType))
                {
                    return layoutType;
                }
            }
            // Null, empty and unknown ids all end here.
            return LayoutType.CustomLayout;
        }

        public static CellLayout ToCellLayout(this LayoutType layoutType)
        {
            // This goes through GridWidth, so Layout_2x2x00 also maps to Grid2x2. Widths above 9
            // (Layout_10x10x01, Layout_13x13x00) have no grid and become Custom.
            switch (GridWidth(layoutType))
            {
                case 1: return CellLayout.Single;
                case 2: return CellLayout.Grid2x2;
                case 3: return CellLayout.Grid3x3;
                case 4: return CellLayout.Grid4x4;
                case 5: return CellLayout.Grid5x5;
                case 6: return CellLayout.Grid6x6;
                case 7: return CellLayout.Grid7x7;
                case 8: return CellLayout.Grid8x8;
                case 9: return CellLayout.Grid9x9;
                default: return CellLayout.Custom;
            }
        }

        public static CellLayout ToCellLayout(this string layoutId)
        {
            // A null, empty or unknown id gives CellLayout.Custom.
            return layoutId.ToLayoutType().ToCellLayout();
        }

        /// <summary>
        /// The client's type of a monitor layout; a monitor showing one cell (also full screen or
        /// for PTZ) has the one-cell type.
        /// </summary>
        public static LayoutType ToLayoutType(this CellLayout cellLayout)
        {
            // SingleFullDisplay and PTZ both map to ONE_CELL, so converting back with ToCellLayout
            // gives Single, not the original layout.
            switch (cellLayout)
            {
                case CellLayout.Single:
                case CellLayout.SingleFullDisplay:
                case CellLayout.PTZ:
                    return LayoutType.ONE_CELL;
                case CellLayout.Grid2x2: return LayoutType.FOUR_CELL;
                case CellLayout.Grid3x3: return LayoutType.NINE_CELL;
                case CellLayout.Grid4x4: return LayoutType.SIXTEEN_CELL;
                case CellLayout.Grid5x5: return LayoutType.TWENTY_FIVE_CELL;
                case CellLayout.Grid6x6: return LayoutType.THIRTY_SIX_CELL;
                case CellLayout.Grid7x7: return LayoutType.FORTY_NINE_CELL;
                case CellLayout.Grid8x8: return LayoutType.SIXTY_FOUR_CELL;
                case CellLayout.Grid9x9: return LayoutType.EIGHTY_ONE_CELL;
                default: return LayoutType.CustomLayout;
            }
        }
    }
}
