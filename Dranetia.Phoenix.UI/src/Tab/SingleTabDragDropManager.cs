/*
 * Handles the drop of one dragged tab view model, fixed at construction, on top of the shared
 * logic in TabDragDropManager. A drop into an existing container goes through the base class,
 * which reorders or moves the tab, and this class then selects it. A drop into a new window
 * prepares, unloads and removes the tab from its source before a NewTabWindowMessage carries it
 * out. AllowDropCollabTab refuses a drop when the destination already holds a matching tab.
 */
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Tab
{
    public class SingleTabDragDropManager : TabDragDropManager
    {
        private readonly TabViewModelBase _droppedTabViewModel;

        public SingleTabDragDropManager(TabContainerViewModelBase sourceTabContainerViewModel, TabViewModelBase droppedTabViewModel)
            : base(sourceTabContainerViewModel)
        {
            _droppedTabViewModel = droppedTabViewModel;
        }

        public bool AllowDropCollabTab(TabContainerViewModelBase destinationContainer)
        {
            var retValue = true;

            if (_droppedTabViewModel == null || destinationContainer == null)
            {
                return false;
            }

            // Passes true where the base DropTabIntoExistingWindow passes false; a found tab
            // becomes the selection and the drop is refused.
            var foundCollabTab = destinationContainer.FindCollabTab(_droppedTabViewModel.TabDefinition, true);
            if (foundCollabTab != null)
            {
                destinationContainer.SelectedTabViewModel = foundCollabTab;
                retValue = false;
            }
            return retValue;
        }

        public async Task<DragDropEffects> DropTab(TabContainerViewModelBase destinationContainer)
        {
            return await DropTab(destinationContainer, _droppedTabViewModel);
        }

        public async Task DropTabIntoNewWindow(Rect placement)
        {
            // Serialization prep runs first, while the tab is still loaded and still in its source
            // container.
            _droppedTabViewModel.TabDefinition.PrepareForSerialization(_droppedTabViewModel);
            await _droppedTabViewModel.UnloadTabAsync();
            SourceTabConatinerViewModel.RemoveTab(_droppedTabViewModel, true, false);
            // Only investigation tabs have a sync playback manager; its state is copied onto the
            // tab model that travels with the message.
            var syncPlaybackManager = (_droppedTabViewModel as Tab.Investigation.InvestigationTabViewModel)?.CurrentSyncPlaybackManager;
            if (syncPlaybackManager != null)
            {
                _droppedTabViewModel.TabDefinition.Tab.CurrentSyncPlaybackState = syncPlaybackManager.GetPlaybackState();
            }
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new Messages.NewTabWindowMessage(
                placement,
                null,
                _droppedTabViewModel,
                null,
                null,
                null,
                null,
                null,
                null,
                LaunchContentSourceTriggerType.DRAG_AND_DROP));
        }

        protected override async Task DropTabIntoExistingWindow(TabContainerViewModelBase destinationContainer,
            TabViewModelBase droppedTabViewModel)
        {
            await base.DropTabIntoExistingWindow(destinationContainer, droppedTabViewModel);
            // Runs after the base insert, so the moved tab becomes the destination's selection.
            destinationContainer.SelectedTabViewModel = droppedTabViewModel;
        }
    }
}
