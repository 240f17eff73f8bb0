using System;
using System.Linq;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// How densely a tab packs its video cells decides how a cell shows its video (template, timestamp, stream):
    /// the tab layouts the program offers are read by their grid ids.
    /// </summary>
    public class CellLayoutDensityTests
    {
        [Fact]
        public void TheTabLayoutsAreReadByTheirIdsAndOnlyTheDensestGridsCountAsDense()
        {
            var layouts = new TabLayoutManager(new Lazy<IWorkspaceManager>(() => null), new Lazy<IViewModelFactory>(() => null));

            Assert.NotEmpty(layouts.AllLayouts);
            Assert.All(layouts.AllLayouts, layout =>
            {
                bool densest = layout.ID.Contains("10x10") || layout.ID.Contains("13x13");
                Assert.Equal(densest, layout.IsSuperHighDensityLayout());
                Assert.Equal(densest, layout.IsHighDensityLayout());
            });
            Assert.Contains(layouts.AllLayouts, layout => layout.IsSuperHighDensityLayout());
        }
    }
}
