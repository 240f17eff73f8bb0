/*
 * Default application lifecycle, which adds no behavior of its own: the constructor hands every
 * dependency to ApplicationLifecycle unchanged. Unlike the shared-display variant, it does not
 * take the workstation data repository, the shared-display login service or a dispatcher, so
 * startup and shutdown run exactly as the base class defines them.
 */
using Communication.Services;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util.Shutdown;
using System;
using Unity;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    public class StandardApplicationLifecycle : ApplicationLifecycle
    {
        /// <summary>
        /// The parameters match the base constructor in the same order, so a new base dependency
        /// must be added here as well as in the shared-display constructor.
        /// </summary>
        public StandardApplicationLifecycle(ILoginManager loginManager,
           ITucsonManager tucsonManager,
           IShutdownManager shutdownManager,
           ExportManager exportManager,
           WindowManagerStateInfo stateInfo,
           IWindowComponent windowComponent,
           IConfirmationDialogComponent shutdownConfirmationDialogComponent,
           Lazy<IWorkspaceManager> workspaceManager,
           IUnityContainer container,
           IServiceClientFactory<IMaintenanceService> maintenanceService,
           Lazy<IGlobalWindowManager> globalWindowManagerProvider,
           IMessenger messenger,
           IModalDialogService modalDialogService) : base(
               loginManager,
               tucsonManager,
               shutdownManager,
               exportManager,
               stateInfo,
               windowComponent,
               shutdownConfirmationDialogComponent,
               workspaceManager,
               container,
               maintenanceService,
               globalWindowManagerProvider,
               messenger,
               modalDialogService)
        {
        }
    }
}
