/*
 * Moves a set of tabs from a source container into a destination container, then sets the
 * destination's selection. The source's selected tab is read first. All tabs are then dropped
 * concurrently through the base class DropTab. Once every drop finishes, the destination selects
 * the collab tab matching that tab's definition if one exists, otherwise the captured tab itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Tab
{
    public class MultipleTabDragDropManager : TabDragDropManager
    {
        public MultipleTabDragDropManager(TabContainerViewModelBase sourceTabContainerViewModel,
                                          IEnumerable<ViewModel.TabViewModelBase> droppedTabViewModels)
            : base(sourceTabContainerViewModel)
        {
            _droppedTabViewModels = droppedTabViewModels;
        }

        /// <summary>
        ///     Force the originally selected tab stay selected after drop
        /// </summary>
        /// <param name="destinationContainerViewModel"></param>
        /// <returns></returns>
        public async Task DropTabs(TabContainerViewModelBase destinationContainerViewModel)
        {
            // Read before any drop runs, so the selection used afterwards is the one from before
            // the move.
            var selectedTabViewModel = SourceTabConatinerViewModel.SelectedTabViewModel;

            // ToList starts every DropTab task before WhenAll awaits them. A failed drop faults
            // the await, and the selection step below does not run.
            await Task.WhenAll(_droppedTabViewModels.Select(
                tabViewModel => DropTab(destinationContainerViewModel, tabViewModel)).ToList());

            var collabTabViewModel = destinationContainerViewModel.FindCollabTab(selectedTabViewModel.TabDefinition);
            destinationContainerViewModel.SelectedTabViewModel = collabTabViewModel ?? selectedTabViewModel;
        }

        /// <summary>
        ///     Tabs to drop to the targeted <see cref="TabContainerViewModelBase"/>
        /// </summary>
        private readonly IEnumerable<ViewModel.TabViewModelBase> _droppedTabViewModels;
    }
}
