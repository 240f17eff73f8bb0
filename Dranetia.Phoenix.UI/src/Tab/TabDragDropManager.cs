/*
 * Holds the drop logic shared by tab drags between containers, with derived classes supplying the
 * dropped tab. DropTab decides by membership: a tab already in the destination is reordered and
 * reported as Copy, and any other tab is moved from the source container and reported as Move.
 * Both paths take the insertion point from GetTabDropIndex, which consumes the container's
 * DropIndex by resetting it to -1, so each recorded drop index is used only once.
 */
using Dranetia.Phoenix.UI.Tab.ViewModel;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Tab
{
    public abstract class TabDragDropManager
    {

        protected TabDragDropManager(TabContainerViewModelBase sourceTabContainerViewModel)
        {
            SourceTabConatinerViewModel = sourceTabContainerViewModel;
        }

        protected TabContainerViewModelBase SourceTabConatinerViewModel { get; }

        protected async Task<DragDropEffects> DropTab(TabContainerViewModelBase destinationContainer, TabViewModelBase droppedTabViewModel)
        {
            DragDropEffects dropType;

            //Logic base on the drop destination. If a tab is dropped back to toolbar, it will be treat as a reorder of tab at the same container.
            if (destinationContainer.TabViewModels.IndexOf(droppedTabViewModel) != -1)
            {
                dropType = DragDropEffects.Copy;
                ReorderTabViewModel(destinationContainer, droppedTabViewModel);
            }
            else
            {
                dropType = DragDropEffects.Move;
                await DropTabIntoExistingWindow(destinationContainer, droppedTabViewModel);
            }
            return dropType;
        }

        protected virtual async Task DropTabIntoExistingWindow(TabContainerViewModelBase destinationContainer, TabViewModelBase droppedTabViewModel)
        {
            // When the destination already has a matching collab tab, that tab is only selected
            // and the dropped tab stays in its source.
            var foundCollabTab = destinationContainer.FindCollabTab(droppedTabViewModel.TabDefinition, false);
            if (foundCollabTab != null)
            {
                destinationContainer.SelectedTabViewModel = foundCollabTab;
                return;
            }
            // Unloads before removal from the source, then inserts the view model and its model
            // tab at the same index so TabViewModels and ActiveWindow.Tabs keep the same order.
            await droppedTabViewModel.UnloadTabAsync();
            SourceTabConatinerViewModel.RemoveTab(droppedTabViewModel, true, true);

            var index = GetTabDropIndex(destinationContainer);
            // An index equal to Count is one past the end, so the tab is appended; e.g. three tabs
            // with the third selected and no DropIndex give 3.
            if (index == destinationContainer.TabViewModels.Count)
            {
                destinationContainer.TabViewModels.Add(droppedTabViewModel);
                destinationContainer.ActiveWindow.Tabs.Add(droppedTabViewModel.TabDefinition.Tab);
            }
            else
            {
                destinationContainer.TabViewModels.Insert(index, droppedTabViewModel);
                destinationContainer.ActiveWindow.Tabs.Insert(index, droppedTabViewModel.TabDefinition.Tab);
            }
        }

        private void ReorderTabViewModel(TabContainerViewModelBase destinationTabContainer, TabViewModelBase droppedTabViewModel)
        {
            var dropIndex = GetTabDropIndex(destinationTabContainer);
            var oldIndex = destinationTabContainer.TabViewModels.IndexOf(droppedTabViewModel);
            // Moving the tab out first shifts later slots down by one, so a drop index after the
            // old position is reduced; e.g. A,B,C,D dragging A (old 0) to drop index 3 gives 2,
            // ending B,C,A,D. Min clamps to the last index, so drop index 4 gives 3.
            var destinationIndex = Math.Min(dropIndex > oldIndex ? dropIndex - 1 : dropIndex, destinationTabContainer.TabViewModels.Count - 1);

            if (oldIndex != destinationIndex)
            {
                destinationTabContainer.TabViewModels.Move(oldIndex, destinationIndex);
            }
            destinationTabContainer.SelectedTabViewModel = droppedTabViewModel;
        }

        protected int GetTabDropIndex(TabContainerViewModelBase tabContainerViewModel)
        {
            // Reads and clears DropIndex so a stale value cannot steer a later drop; -1 means no
            // position was recorded.
            var index = tabContainerViewModel.DropIndex;
            tabContainerViewModel.DropIndex = -1;
            if (index != -1)
            {
                return index;
            }

            //default index will be right after the selected tab
            var selTabViewModel = tabContainerViewModel.SelectedTabViewModel;
            // Fallback is just after the selected tab, or the end when nothing is selected; e.g.
            // four tabs with index 1 selected give 2.
            index = (selTabViewModel != null) ? tabContainerViewModel.TabViewModels.IndexOf(selTabViewModel) + 1 : tabContainerViewModel.TabViewModels.Count;

            return index;
        }

    }
}
