using System;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// A tab's definition: naming and renaming the tab, and giving it one of the grid layouts the
    /// layout manager offers (the tab keeps the layout's type for the next session).
    /// </summary>
    public class TabDefinitionModelTests
    {
        private readonly TabLayoutManager _layouts = new TabLayoutManager(new Lazy<IWorkspaceManager>(() => null), new Lazy<IViewModelFactory>(() => null));

        private TabDefinitionModel NewTab(string name)
        {
            var securityManager = new SecurityManager(new SerRepository(new SerenityConnectionStore(new SerClientFactory())));
            // A stored tab comes with the layout it names, as the workspace manager resolves it.
            return new TabDefinitionModel(new SerTab { Name = name, CurrentLayoutId = LayoutType.FOUR_CELL }, _layouts.FourUpLayout,
                null, securityManager, null, null, null);
        }

        [Fact]
        public void Renaming_AndChoosingALayout_AreKeptInTheStoredTab()
        {
            var tab = NewTab("Lobby");
            Assert.Equal("Lobby", tab.Name);

            tab.Name = "  Lobby east";
            Assert.Equal("Lobby east", tab.Tab.Name);
            tab.Name = string.Empty;
            Assert.Null(tab.Name);

            tab.Layout = _layouts.GetIncreasingLayout(tab.Layout.ID);
            Assert.Equal("Tab3x3", tab.Layout.ID);
            Assert.Equal(LayoutType.NINE_CELL, tab.Tab.CurrentLayoutId);
            Assert.Equal("Tab3x3", tab.Tab.CurrentLayoutId.ToLayoutTypeString());
        }

        [Fact]
        public void ATabWithALayout_IsNotEquivalentToOneWithout()
        {
            var tab = NewTab("Lobby");
            var withoutLayout = new TabDefinitionModel(new SerTab { Name = "Lobby" }, null, null, tab.SecurityManager, null, null, null);

            Assert.False(tab.IsEquivalentTo(withoutLayout));
        }
    }
}
