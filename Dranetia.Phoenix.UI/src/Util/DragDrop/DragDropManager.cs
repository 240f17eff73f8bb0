/*
 * Routes drag-and-drop of tab definitions onto tab windows: the handlers act only when the dragged
 * data holds a TabDefinitionModel and the target view is a TabWindow. While the mouse is over the
 * main Prime view, a drop over a tab window is marked handled without opening anything. Elsewhere,
 * the drop opens the tab through the workspace manager. The last drag source announced on the
 * default messenger is kept in CurrentDragSource.
 */
using System.Windows;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    public class DragDropManager: IDragDropManager
    {
        private readonly IShutdownManager _shutdownManager;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly IPrimeDockManager _primeDockManager;
        private readonly IGlobalWindowManager _globalWindowManager;

        public DragDropManager(IShutdownManager shutdownManager, IWorkspaceManager workspaceManager,
            IPrimeDockManager primeDockManager, IGlobalWindowManager globalWindowManager)
        {
            _shutdownManager = shutdownManager;
            _workspaceManager = workspaceManager;
            _primeDockManager = primeDockManager;
            _globalWindowManager = globalWindowManager;
            // Subscribes on the shared default messenger, so every NotifyDropTargetsMessage sent
            // anywhere updates CurrentDragSource.
            Messenger.Default.Register<NotifyDropTargetsMessage>(this, NotifyDropTargetsMessageReceived);
        }

        ~DragDropManager()
        {
            // The finalizer removes the subscription made in the constructor.
            Messenger.Default.Unregister<NotifyDropTargetsMessage>(this);
        }

        public UIElement CurrentDragSource { get; private set; }

        private void NotifyDropTargetsMessageReceived(NotifyDropTargetsMessage obj)
        {
            CurrentDragSource = obj.DragSource;
        }

        public void HandleDragEnter(FrameworkElement view, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(TabDefinitionModel))) return;
            if (view is TabWindow)
            {
                // While the pointer is inside the Prime view, the enter event is left unhandled
                // and keeps its default effects.
                if (DragHelper.IsMouseInBounds(_globalWindowManager.PrimeView)) return;
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        public void HandleDrop(FrameworkElement view, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(TabDefinitionModel))) return;
            
            var launchedTab = (TabDefinitionModel) e.Data.GetData(typeof(TabDefinitionModel));

            if (view is TabWindow)
            {
                // A drop over the Prime view is reported as a handled copy, and no tab is opened
                // here.
                if (DragHelper.IsMouseInBounds(_globalWindowManager.PrimeView))
                {
                    e.Effects = DragDropEffects.Copy;
                    e.Handled = true;
                    return;
                }

                // The tab opens in the window it was dropped on, and the effect is set only when
                // OpenTab reports success.
                if (_workspaceManager.OpenTab(launchedTab,
                    LaunchContentSourceTriggerType.DRAG_AND_DROP,
                    view as TabWindow))
                {
                    e.Effects = DragDropEffects.Copy;
                    e.Handled = true;
                }
            }
        }
    }
}
