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
    /// The cell grids a tab can take: square grids of 1 x 1 to 5 x 5 cells that share one extent
    /// of 120 units, ordered by cell count. Increasing and decreasing step through that order and
    /// stay at its ends; investigation tabs step through the grids up to 3 x 3 only. Keys 1 to 5
    /// pick the grid of that width.
    /// </summary>
    public class TabLayoutManager : ITabLayoutManager
    {
        private const uint EXTENT = 120;
        private const int MAX_INVESTIGATION_WIDTH = 3;

        private static readonly Dictionary<LayoutType, string> LayoutTypeIds = new Dictionary<LayoutType, string>
        {
            { LayoutType.ONE_CELL, "Tab1x1" },
            { LayoutType.FOUR_CELL, "Tab2x2" },
            { LayoutType.NINE_CELL, "Tab3x3" },
            { LayoutType.SIXTEEN_CELL, "Tab4x4" },
            { LayoutType.TWENTY_FIVE_CELL, "Tab5x5" },
            { LayoutType.THIRTY_SIX_CELL, "Tab6x6" },
            { LayoutType.SIXTY_FOUR_CELL, "Tab8x8" },
        };

        private readonly Lazy<IWorkspaceManager> _workspaceManagerProvider;

        public TabLayoutManager(Lazy<IWorkspaceManager> workspaceManagerProvider, Lazy<ViewModel.IViewModelFactory> viewModelFactoryProvider)
        {
            _workspaceManagerProvider = workspaceManagerProvider;

            List<ISerCellGridDefinition> predefined = GetPreDefinedLayouts();
            PredefinedLayouts = new ObservableCollection<ISerCellGridDefinition>(predefined);
            AllLayouts = new ObservableCollection<ISerCellGridDefinition>(predefined);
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
            return LayoutTypeIds.TryGetValue(layoutType, out string id) ? GetLayout(id) : null;
        }

        public ISerCellGridDefinition GetIncreasingLayout(string id)
        {
            return Step(PredefinedLayouts, id, 1);
        }

        public ISerCellGridDefinition GetIncreasingLayoutForInvestigation(string id)
        {
            return Step(InvestigationLayouts, id, 1);
        }

        public ISerCellGridDefinition GetDecreasingLayout(string id)
        {
            return Step(PredefinedLayouts, id, -1);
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
            return layouts;
        }

        private static ISerCellGridDefinition CreateGrid(uint width)
        {
            uint size = EXTENT / width;
            var cells = new List<ISerCellDefinition>();
            for (uint index = 0; index < width * width; index++)
            {
                cells.Add(new SerCellDefinition { Index = index, Row = index / width * size, Column = index % width * size, Height = size, Width = size });
            }
            return new SerCellGridDefinition { ID = GridId((int)width), Name = width + " x " + width, IsAccessable = true, Cells = cells.AsReadOnly() };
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
