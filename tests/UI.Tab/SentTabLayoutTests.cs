using System;
using System.Collections.Generic;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// Tabs another workstation sends are opened in the layout they name, from the layouts the program's
    /// layout manager offers (TabCustomLayoutManager, as ServicesModule registers it).
    /// </summary>
    public class SentTabLayoutTests
    {
        [Fact]
        public void ASentTabKeepsItsLayoutAndItsOwner()
        {
            var layouts = new TabCustomLayoutManager(new Lazy<IWorkspaceManager>(() => null), new Lazy<IViewModelFactory>(() => null));
            var helper = new SendToHelper(null, layouts, Substitute.For<ISecurityManager>(), null, null, null);
            var sent = new List<ISerTab>
            {
                new SerTab { Name = "Keypad", Owner = "admin", CurrentLayoutId = LayoutType.NINETEEN_CELL },
                new SerTab { Name = "Shortcut", Owner = "admin", CurrentLayoutId = LayoutType.ONE_PLUS_TWELVE_CELL },
                new SerTab { Name = "Wall", Owner = "admin", CurrentLayoutId = LayoutType.EIGHTY_ONE_CELL }
            };

            var tabs = helper.WrapSerTabsInTabDefinitionModels(sent);

            Assert.Equal(new[] { 19, 13, 81 }, new[] { tabs[0].Layout.Cells.Count, tabs[1].Layout.Cells.Count, tabs[2].Layout.Cells.Count });
            // 1 + 12: the first cell spans 2 x 2 of the 4 x 4 grid's 30-unit squares, the next one sits beside it.
            Assert.Equal((60u, 60u), (tabs[1].Layout.Cells[0].Width, tabs[1].Layout.Cells[0].Height));
            Assert.Equal((0u, 60u, 30u), (tabs[1].Layout.Cells[1].Row, tabs[1].Layout.Cells[1].Column, tabs[1].Layout.Cells[1].Width));
            // A tab nobody made collaborative stays its owner's.
            Assert.False(tabs[0].IsCollaborative);
            Assert.Equal("admin", tabs[0].Tab.Owner);
        }
    }
}
