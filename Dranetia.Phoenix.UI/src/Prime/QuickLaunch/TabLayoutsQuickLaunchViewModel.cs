/*
 * TabLayoutsViewModel passing all six services straight through and adding IQuickLaunchViewModel.
 * QuickLaunchBarViewModel tests ItemLaunchedMessage.LaunchedBy against that type to decide whether
 * to close open popups.
 */
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.Util.Keyboard;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    public class TabLayoutsQuickLaunchViewModel : TabLayoutsViewModel, IQuickLaunchViewModel
    {
        public TabLayoutsQuickLaunchViewModel(IWorkspaceManager workspaceManager, ITabLayoutManager layoutManager, ISecurityManager securityManager, IKeyboardShortcutManager keyboardShortcutManager, ILoginManager loginManager, IDragDropManager dragDropManager) : base(workspaceManager, layoutManager, securityManager, keyboardShortcutManager, loginManager, dragDropManager)
        {
        }
    }
}
