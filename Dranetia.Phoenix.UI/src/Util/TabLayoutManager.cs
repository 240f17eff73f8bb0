using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// The cell layouts a tab can take, all of one extent of 120 units: the square grids of 1 x 1
    /// to 5 x 5 cells, 1 + 12 (a 4 x 4 grid whose first cell spans 2 x 2) and 19 (a 5 x 5 grid
    /// whose two top corner cells span 2 x 2) are offered for new tabs; the grids of 6 x 6 to 9 x 9
    /// and the high density grids of 10 x 10 and 13 x 13 can be switched to as well. All are
    /// ordered by cell count; increasing and decreasing step through that order and stay at its
    /// ends; investigation tabs step through the grids up to 3 x 3 only. Keys 1 to 5 pick the grid
    /// of that width.
    /// </summary>
    public class TabLayoutManager : ITabLayoutManager
    {
        private const uint EXTENT = 120;
        private const int MAX_INVESTIGATION_WIDTH = 3;
        private static readonly uint[] FURTHER_GRID_WIDTHS = { 6, 7, 8, 9, 10, 13 };

        private readonly Lazy<IWorkspaceManager> _workspaceManagerProvider;

        public TabLayoutManager(Lazy<IWorkspaceManager> workspaceManagerProvider, Lazy<ViewModel.IViewModelFactory> viewModelFactoryProvider)
        {
            _workspaceManagerProvider = workspaceManagerProvider;

            List<ISerCellGridDefinition> predefined = GetPreDefinedLayouts();
            PredefinedLayouts = new ObservableCollection<ISerCellGridDefinition>(predefined);
            var further = FURTHER_GRID_WIDTHS.Select(CreateGrid).Where(grid => predefined.All(l => l.ID != grid.ID));
            AllLayouts = new ObservableCollection<ISerCellGridDefinition>(predefined.Concat(further).OrderBy(l => l.Cells.Count));
            InvestigationLayouts = new ObservableCollection<ISerCellGridDefinition>(predefined.Where(l => GridWidth(l) <= MAX_INVESTIGATION_WIDTH));
            ShortcutLayouts = new ObservableCollection<ISerCellGridDefinition>(predefined.Where(l => GridWidth(l) <= 5 && l.ID == GridId(GridWidth(l))));
        }

        public ISerCellGridDefinition OneUpLayout => GetLayout("Tab1x1");

        public ISerCellGridDefinition FourUpLayout => GetLayout("Tab2x2");

        public ISerCellGridDefinition NineUpLayout => GetLayout("Tab3x3");

        public ObservableCollection<ISerCellGridDefinition> AllLayouts { get; }

        public ObservableCollection<ISerCellGridDefinition> PredefinedLayouts { get; }

        public ObservableCollection<ISerCellGridDefinition> InvestigationLayouts { get; }

        public ObservableCollection<ISerCellGridDefinition> ShortcutLayouts { get; }

        public List<string> AccessibleLayoutIds => AllLayouts.Where(l => l.IsAccessable).Select(l => l.ID).ToList();

        public ISerCellGridDefinition GetLayout(string id)
        {
            return AllLayouts.FirstOrDefault(l => l.ID == id);
        }

        public ISerCellGridDefinition GetLayoutByEnum(LayoutType layoutType)
        {
            return GetLayout(layoutType.ToLayoutTypeString());
        }

        public ISerCellGridDefinition GetIncreasingLayout(string id)
        {
            return Step(AllLayouts, id, 1);
        }

        public ISerCellGridDefinition GetIncreasingLayoutForInvestigation(string id)
        {
            return Step(InvestigationLayouts, id, 1);
        }

        public ISerCellGridDefinition GetDecreasingLayout(string id)
        {
            return Step(AllLayouts, id, -1);
        }

        public ISerCellGridDefinition GetDecreasingLayoutForInvestigation(string id)
        {
            return Step(InvestigationLayouts, id, -1);
        }

        public ISerCellGridDefinition GetLayoutByKey(Key key)
        {
            int width;
            if (key >= Key.D1 && key <= Key.D9)
            {
                width = key - Key.D0;
            }
            else if (key >= Key.NumPad1 && key <= Key.NumPad9)
            {
                width = key - Key.NumPad0;
            }
            else
            {
                return null;
            }
            return ShortcutLayouts.FirstOrDefault(l => l.ID == GridId(width));
        }

        /// <summary>
        /// The predefined layouts as tab definitions, the way the workspace manager built them.
        /// </summary>
        public IList<TabDefinitionModel> GetNewTabDefinitionsList()
        {
            return _workspaceManagerProvider.Value.PredefinedLayoutDefinitions.ToList();
        }

        protected virtual List<ISerCellGridDefinition> GetPreDefinedLayouts()
        {
            var layouts = new List<ISerCellGridDefinition>();
            for (uint width = 1; width <= 5; width++)
            {
                layouts.Add(CreateGrid(width));
            }
            layouts.Add(CreateLayout(LayoutType.ONE_PLUS_TWELVE_CELL.ToLayoutTypeString(), "1 + 12", 4, 0, 0));
            layouts.Add(CreateLayout(LayoutType.NINETEEN_CELL.ToLayoutTypeString(), "19", 5, 0, 0, 0, 3));
            return layouts.OrderBy(l => l.Cells.Count).ToList();
        }

        private static ISerCellGridDefinition CreateGrid(uint width)
        {
            return CreateLayout(GridId((int)width), width + " x " + width, width);
        }

        /// <summary>
        /// A layout on a grid of the given width whose cells are one grid square each, except the
        /// cells of 2 x 2 squares whose top left squares are given as row, column pairs; cells are
        /// numbered row by row.
        /// </summary>
        private static ISerCellGridDefinition CreateLayout(string id, string name, uint width, params uint[] largeCellCorners)
        {
            uint size = EXTENT / width;
            var spans = new uint[width, width];
            for (int i = 0; i + 1 < largeCellCorners.Length; i += 2)
            {
                uint top = largeCellCorners[i], left = largeCellCorners[i + 1];
                spans[top, left] = 2;
                spans[top, left + 1] = spans[top + 1, left] = spans[top + 1, left + 1] = uint.MaxValue;
            }
            var cells = new List<ISerCellDefinition>();
            for (uint row = 0; row < width; row++)
            {
                for (uint column = 0; column < width; column++)
                {
                    if (spans[row, column] == uint.MaxValue)
                    {
                        continue;
                    }
                    uint span = Math.Max(1, spans[row, column]);
                    cells.Add(new SerCellDefinition { Index = (uint)cells.Count, Row = row * size, Column = column * size, Height = span * size, Width = span * size });
                }
            }
            return new SerCellGridDefinition { ID = id, Name = name, IsAccessable = true, Cells = cells.AsReadOnly() };
        }

        private static string GridId(int width)
        {
            return "Tab" + width + "x" + width;
        }

        private static int GridWidth(ISerCellGridDefinition layout)
        {
            return (int)Math.Round(Math.Sqrt(layout.Cells.Count));
        }

        /// <summary>
        /// The layout next to the given one in the list, in the direction given; the same layout
        /// at either end, and the list's first layout for an unknown id.
        /// </summary>
        private static ISerCellGridDefinition Step(IList<ISerCellGridDefinition> layouts, string id, int direction)
        {
            int index = layouts.ToList().FindIndex(l => l.ID == id);
            if (index < 0)
            {
                return layouts.FirstOrDefault();
            }
            int next = Math.Max(0, Math.Min(layouts.Count - 1, index + direction));
            return layouts[next];
        }
    }
}
