/*
 * Tab list view model for quick launch use, implementing IQuickLaunchViewModel.
 */
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    public class TabListQuickLaunchViewModel : TabListViewModel, IQuickLaunchViewModel
    {
        public TabListQuickLaunchViewModel(IWorkspaceManager workspaceManager, IGlobalWindowManager globalWindowManager, IDragDropManager dragDropManager, ISecurityManager securityManager, ILoginManager loginManager) : base(workspaceManager, globalWindowManager, dragDropManager, securityManager, loginManager)
        {
            // Sets PersistFilterData to false after the base constructor runs, for this quick
            // launch copy only.
            PersistFilterData = false;
        }
    }
}
