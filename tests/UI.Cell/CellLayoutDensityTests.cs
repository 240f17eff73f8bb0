using System;
using System.Linq;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Resources.Custom;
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
                Assert.False(layout.IsHighDensityLayout(), layout.ID);
                Assert.False(layout.IsSuperHighDensityLayout(), layout.ID);
            });

            var tenByTen = new SerCellGridDefinition { ID = "Layout_10x10x01" };
            Assert.True(tenByTen.IsSuperHighDensityLayout());
            Assert.True(tenByTen.IsHighDensityLayout());
            Assert.False(new SerCellGridDefinition { ID = "Layout_7x7x00" }.IsHighDensityLayout());
        }
    }
}
