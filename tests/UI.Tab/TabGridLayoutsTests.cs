using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Toolbar;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using GalaSoft.MvvmLight.Messaging;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// A layout picked in a tab's layouts popup (TabGridLayoutsView hands it, with its header bar's tab, to its view
    /// model): the cells beyond the picked layout are closed through the shutdown manager, then the layout goes to the
    /// window that holds the tab. A tab view model holds WPF commands, so this runs where WPF is installed.
    /// </summary>
    public class TabGridLayoutsTests
    {
        /// <summary>
        /// A tab as the pick reads it, its cells and its definition; its constructor, which wires the whole client, is not run.
        /// </summary>
        private sealed class PickedTab : TabViewModel
        {
            private PickedTab() : base(null, null)
            {
            }

            public List<CellViewModelBase> Cells { get; set; }

            public override IReadOnlyList<CellViewModelBase> CellViewModels => Cells;

            public override ITabDefinitionModel TabDefinition { get; set; }
        }

        [WpfFact]
        public async Task APickClosesTheCellsBeyondTheLayoutThroughTheShutdownManager_ThenGoesToTheTabsWindow()
        {
            var layouts = new TabCustomLayoutManager(new Lazy<IWorkspaceManager>(() => null), new Lazy<IViewModelFactory>(() => null));
            var securityManager = new SecurityManager(new SerRepository(new SerenityConnectionStore(new SerClientFactory())));
            var serTab = new SerTab();
            var tab = (PickedTab)FormatterServices.GetUninitializedObject(typeof(PickedTab));
            tab.TabDefinition = new TabDefinitionModel(serTab, layouts.FourUpLayout, null, securityManager, null, null, null);
            tab.Cells = Enumerable.Range(0, 4).Select(_ => (CellViewModelBase)FormatterServices.GetUninitializedObject(typeof(EmptyCellViewModel))).ToList();
            var window = new SerWindow { Tabs = { serTab } };
            var workspaceManager = Substitute.For<IWorkspaceManager>();
            workspaceManager.GetWindow(serTab).Returns(window);
            var closing = new List<CellViewModelBase>();
            var shutdownManager = Substitute.For<IShutdownManager>();
            shutdownManager.RequestClose(Arg.Any<List<CellViewModelBase>>(), Arg.Any<Action<bool>>(), true).Returns(call =>
            {
                closing.AddRange(call.Arg<List<CellViewModelBase>>());
                // The plug-ins in the cells agree.
                call.Arg<Action<bool>>()(true);
                return Task.CompletedTask;
            });
            ChangeLayoutMessage sent = null;
            Messenger.Default.Register<ChangeLayoutMessage>(this, m => sent = m);
            try
            {
                var picked = new TabDefinitionModel(new SerTab(), layouts.OneUpLayout, null, securityManager, null, null, null);

                await new TabGridLayoutsViewModel(workspaceManager, shutdownManager).HandleLayoutChanged(picked, tab);

                Assert.Equal(tab.Cells.Skip(1), closing);
                Assert.Same(layouts.OneUpLayout, sent.LayoutDefinition);
                Assert.Same(window, sent.TargetWindow);
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }
        }
    }
}
