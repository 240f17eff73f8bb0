/*
 * Adds two extra square grid layouts to the predefined tab layouts supplied by the base
 * TabLayoutManager, but only while the EnableCustomTestLayout setting is on. Each layout is a grid
 * definition whose cells give a Row, Column, Height and Width in one shared unit, and whose Index
 * numbers the cells row by row. The 6 x 6 grid uses 20-unit cells and the 8 x 8 grid uses 15-unit
 * cells, so both cover the same 120 by 120 area. A private helper can scale every cell of a layout
 * in place by a whole-number factor.
 */
using System.Collections.Generic;
using System.Linq;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Phoenix.UI.Properties;
using System;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Tab layout manager with custom layouts added to tabs layout list
    /// </summary>
    public class TabCustomLayoutManager : TabLayoutManager
    {
        /// <summary>
        /// Nondefault tab layout manager constructor
        /// </summary>
        /// <param name="workspaceManagerProvider">WorkspaceManager lazy initialization provider</param>
        /// <param name="viewModelFactoryProvider">ViewModelFactory lazy initialization provider</param>
        public TabCustomLayoutManager(Lazy<IWorkspaceManager> workspaceManagerProvider, Lazy<ViewModel.IViewModelFactory> viewModelFactoryProvider)
            : base(workspaceManagerProvider, viewModelFactoryProvider)
        { }

        /// <summary>
        /// Gets list with pre-defined layouts also added 6x6 and 8x8 layouts if the feature is enabled in the settings
        /// </summary>
        /// <returns>List with pre-defined layouts</returns>
        protected override List<ISerCellGridDefinition> GetPreDefinedLayouts()
        {
            // The base list is taken first and then extended, so the base layouts keep their order
            // and positions and the custom ones always come after them; the additions are made to
            // whatever list object the base call returned.
            List<ISerCellGridDefinition> layouts = base.GetPreDefinedLayouts();
            // The setting is read on every call, so turning it on or off changes the list the next
            // time layouts are requested; with the setting off the base list is returned
            // unchanged.
            if (Settings.Default.EnableCustomTestLayout)
            {
                // Cell geometry follows Index = (Row / 20) * 6 + Column / 20 with every cell 20
                // wide and high. For example Index 14 sits at Row 40, Column 40 (2 * 6 + 2 = 14),
                // and the last cell, Index 35, starts at 100 and ends at 120. LayoutComparer
                // treats two layouts with the same ID as equal, so "Tab6x6" is what tells this
                // layout apart when layouts are compared that way. The cells are sorted by Index
                // and wrapped with AsReadOnly, so the Cells collection cannot gain or lose
                // entries, although each cell's properties can still be set.
                layouts.Add(new SerCellGridDefinition()
                {
                    Name = "6 x 6",
                    ID = "Tab6x6",
                    IsAccessable = true,
                    Cells = new List<ISerCellDefinition>()
                    {
                        new SerCellDefinition(){Index = 0, Row = 0,Column = 0,Height=20, Width=20},
                        new SerCellDefinition(){Index = 1, Row = 0,Column = 20,Height=20, Width=20},
                        new SerCellDefinition(){Index = 2, Row = 0,Column = 40,Height=20, Width=20},
                        new SerCellDefinition(){Index = 3, Row = 0,Column = 60,Height=20, Width=20},
                        new SerCellDefinition(){Index = 4, Row = 0,Column = 80,Height=20, Width=20},
                        new SerCellDefinition(){Index = 5, Row = 0,Column = 100,Height=20, Width=20},
                        new SerCellDefinition(){Index = 6, Row = 20,Column = 0,Height=20, Width=20},
                        new SerCellDefinition(){Index = 7, Row = 20,Column = 20,Height=20, Width=20},
                        new SerCellDefinition(){Index = 8, Row = 20,Column = 40,Height=20, Width=20},
                        new SerCellDefinition(){Index = 9, Row = 20,Column = 60,Height=20, Width=20},
                        new SerCellDefinition(){Index = 10, Row = 20,Column = 80,Height=20, Width=20},
                        new SerCellDefinition(){Index = 11, Row = 20,Column = 100,Height=20, Width=20},
                        new SerCellDefinition(){Index = 12, Row = 40,Column = 0,Height=20, Width=20},
                        new SerCellDefinition(){Index = 13, Row = 40,Column = 20,Height=20, Width=20},
                        new SerCellDefinition(){Index = 14, Row = 40,Column = 40,Height=20, Width=20},
                        new SerCellDefinition(){Index = 15, Row = 40,Column = 60,Height=20, Width=20},
                        new SerCellDefinition(){Index = 16, Row = 40,Column = 80,Height=20, Width=20},
                        new SerCellDefinition(){Index = 17, Row = 40,Column = 100,Height=20, Width=20},
                        new SerCellDefinition(){Index = 18, Row = 60,Column = 0,Height=20, Width=20},
                        new SerCellDefinition(){Index = 19, Row = 60,Column = 20,Height=20, Width=20},
                        new SerCellDefinition(){Index = 20, Row = 60,Column = 40,Height=20, Width=20},
                        new SerCellDefinition(){Index = 21, Row = 60,Column = 60,Height=20, Width=20},
                        new SerCellDefinition(){Index = 22, Row = 60,Column = 80,Height=20, Width=20},
                        new SerCellDefinition(){Index = 23, Row = 60,Column = 100,Height=20, Width=20},
                        new SerCellDefinition(){Index = 24, Row = 80,Column = 0,Height=20, Width=20},
                        new SerCellDefinition(){Index = 25, Row = 80,Column = 20,Height=20, Width=20},
                        new SerCellDefinition(){Index = 26, Row = 80,Column = 40,Height=20, Width=20},
                        new SerCellDefinition(){Index = 27, Row = 80,Column = 60,Height=20, Width=20},
                        new SerCellDefinition(){Index = 28, Row = 80,Column = 80,Height=20, Width=20},
                        new SerCellDefinition(){Index = 29, Row = 80,Column = 100,Height=20, Width=20},
                        new SerCellDefinition(){Index = 30, Row = 100,Column = 0,Height=20, Width=20},
                        new SerCellDefinition(){Index = 31, Row = 100,Column = 20,Height=20, Width=20},
                        new SerCellDefinition(){Index = 32, Row = 100,Column = 40,Height=20, Width=20},
                        new SerCellDefinition(){Index = 33, Row = 100,Column = 60,Height=20, Width=20},
                        new SerCellDefinition(){Index = 34, Row = 100,Column = 80,Height=20, Width=20},
                        new SerCellDefinition(){Index = 35, Row = 100,Column = 100,Height=20, Width=20}
                    }.OrderBy(def => def.Index).ToList().AsReadOnly()
                });
                // Same scheme with 15-unit cells and eight per row: Index = (Row / 15) * 8 +
                // Column / 15. For example Index 27 is at Row 45, Column 45 (3 * 8 + 3 = 27), and
                // the last cell, Index 63, starts at 105 and ends at 120, which matches the
                // 120-unit extent of the 6 x 6 grid. Its ID "Tab8x8" separates it from the 6 x 6
                // layout under LayoutComparer's ID-only equality.
                layouts.Add(new SerCellGridDefinition()
                {
                    Name = "8 x 8",
                    ID = "Tab8x8",
                    IsAccessable = true,
                    Cells = new List<ISerCellDefinition>()
                    {
                        new SerCellDefinition(){Index = 0, Row = 0,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 1, Row = 0,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 2, Row = 0,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 3, Row = 0,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 4, Row = 0,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 5, Row = 0,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 6, Row = 0,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 7, Row = 0,Column = 105,Height=15, Width=15},
                        new SerCellDefinition(){Index = 8, Row = 15,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 9, Row = 15,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 10, Row = 15,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 11, Row = 15,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 12, Row = 15,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 13, Row = 15,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 14, Row = 15,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 15, Row = 15,Column = 105,Height=15, Width=15},
                        new SerCellDefinition(){Index = 16, Row = 30,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 17, Row = 30,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 18, Row = 30,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 19, Row = 30,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 20, Row = 30,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 21, Row = 30,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 22, Row = 30,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 23, Row = 30,Column = 105,Height=15, Width=15},
                        new SerCellDefinition(){Index = 24, Row = 45,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 25, Row = 45,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 26, Row = 45,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 27, Row = 45,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 28, Row = 45,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 29, Row = 45,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 30, Row = 45,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 31, Row = 45,Column = 105,Height=15, Width=15},
                        new SerCellDefinition(){Index = 32, Row = 60,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 33, Row = 60,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 34, Row = 60,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 35, Row = 60,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 36, Row = 60,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 37, Row = 60,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 38, Row = 60,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 39, Row = 60,Column = 105,Height=15, Width=15},
                        new SerCellDefinition(){Index = 40, Row = 75,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 41, Row = 75,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 42, Row = 75,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 43, Row = 75,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 44, Row = 75,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 45, Row = 75,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 46, Row = 75,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 47, Row = 75,Column = 105,Height=15, Width=15},
                        new SerCellDefinition(){Index = 48, Row = 90,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 49, Row = 90,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 50, Row = 90,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 51, Row = 90,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 52, Row = 90,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 53, Row = 90,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 54, Row = 90,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 55, Row = 90,Column = 105,Height=15, Width=15},
                        new SerCellDefinition(){Index = 56, Row = 105,Column = 0,Height=15, Width=15},
                        new SerCellDefinition(){Index = 57, Row = 105,Column = 15,Height=15, Width=15},
                        new SerCellDefinition(){Index = 58, Row = 105,Column = 30,Height=15, Width=15},
                        new SerCellDefinition(){Index = 59, Row = 105,Column = 45,Height=15, Width=15},
                        new SerCellDefinition(){Index = 60, Row = 105,Column = 60,Height=15, Width=15},
                        new SerCellDefinition(){Index = 61, Row = 105,Column = 75,Height=15, Width=15},
                        new SerCellDefinition(){Index = 62, Row = 105,Column = 90,Height=15, Width=15},
                        new SerCellDefinition(){Index = 63, Row = 105,Column = 105,Height=15, Width=15}
                    }.OrderBy(def => def.Index).ToList().AsReadOnly()
                });
            }
            // The same list instance that came from the base call is returned, now holding zero or
            // two extra layouts depending on the setting.
            return layouts;
        }

        /// <summary>
        /// Scales a layout by multiplying every cell's position and size by the same factor, which
        /// keeps the grid's proportions and the adjacency of its cells. For example, with multiply
        /// = 2, cell 7 of the 6 x 6 grid (Row 20, Column 20, 20 x 20) becomes Row 40, Column 40, 40
        /// x 40, and the whole grid grows from 120 to 240 units per side. A factor of 1 leaves the
        /// layout as it is, and 0 collapses every cell to size zero at the origin.
        /// </summary>
        private void MultiplyLayout(ISerCellGridDefinition layout, uint multiply)
        {
            // Only properties of the existing cell objects are changed, not the collection itself,
            // so iterating a read-only Cells collection works here. Because the cells are changed
            // in place, any other holder of the same cell objects sees the scaled values as well.
            foreach (ISerCellDefinition celldef in layout.Cells)
            {
                // Row and Column are scaled by the same factor as Height and Width, so a cell that
                // ended where its neighbour began still does after scaling: a 20-unit cell at
                // Column 20 ends at 40, and after doubling it ends at 80, where the next cell now
                // starts.
                celldef.Row = celldef.Row * multiply;
                celldef.Column = celldef.Column * multiply;
                // Sizes are scaled together with positions; scaling only the positions would open
                // gaps between cells, and scaling only the sizes would make the cells overlap.
                celldef.Height = celldef.Height * multiply;
                celldef.Width = celldef.Width * multiply;
            }
        }
    }
}
