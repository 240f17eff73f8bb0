/*
 * Workspace list view model for quick launch use, implementing IQuickLaunchViewModel.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    public class WorkspaceListQuickLaunchViewModel : WorkspaceListViewModel, IQuickLaunchViewModel
    {
        public WorkspaceListQuickLaunchViewModel(IWorkspaceManager workspaceManager, IGlobalWindowManager globalWindowManager, ISecurityManager securityManager, ILoginManager loginManager, IMessenger messenger) : base(workspaceManager, globalWindowManager, securityManager, loginManager, messenger)
        {
            // Sets PersistFilterData to false after the base constructor runs, for this quick
            // launch copy only.
            PersistFilterData = false;
        }
    }
}
