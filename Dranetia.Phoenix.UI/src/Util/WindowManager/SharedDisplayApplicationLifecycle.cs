/*
 * Shared-display version of the application lifecycle, which adds a persisted "user initiated
 * shutdown" flag and automatic login to the base startup. Startup runs the whole sequence through
 * the dispatcher. It first clears the flag in the workstation data, then awaits the base startup,
 * and finally resets the logoff state and starts a login attempt. UpdateUserInitiatedShutdown
 * loads the workstation data, refreshes its assembly path, sets the flag and saves. Any failure
 * there is logged and swallowed, so startup carries on without the stored data.
 */
using Communication.Services;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util.Shutdown;
using System;
using System.Threading.Tasks;
using Unity;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    public class SharedDisplayApplicationLifecycle : ApplicationLifecycle, ISharedDisplayApplicationLifecycle
    {
        private readonly IWorkstationDataRepository _workstationDataRepo;
        /// <summary>
        /// Lazy, so the login service is resolved only when Startup first uses it.
        /// </summary>
        private readonly Lazy<ISharedDisplayLoginService> _sharedDisplayLoginService;
        private readonly IDispatcher _dispatcher;
        public SharedDisplayApplicationLifecycle(ILoginManager loginManager,
            ITucsonManager tucsonManager,
            IShutdownManager shutdownManager,
            ExportManager exportManager,
            WindowManagerStateInfo stateInfo,
            IWindowComponent windowComponent,
            IConfirmationDialogComponent shutdownConfirmationDialogComponent,
            Lazy<IWorkspaceManager> workspaceManager,
            IUnityContainer container,
            IWorkstationDataRepository workstationDataRepo,
            Lazy<ISharedDisplayLoginService> sharedDisplayLoginService,
            IDispatcher dispatcher,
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
            _workstationDataRepo = workstationDataRepo;
            _sharedDisplayLoginService = sharedDisplayLoginService;
            _dispatcher = dispatcher;
        }

        public override Task Startup()
        {
            // The flag is cleared before the base startup runs, and the logoff reset and login
            // attempt happen only after it completes.
            return _dispatcher.Dispatch(
                async () =>
                {
                    UpdateUserInitiatedShutdown(false);
                    await base.Startup();
                    _sharedDisplayLoginService.Value.ResetDidUserInitiateLogoff();
                    // The value returned by RunAsync is not awaited inside the lambda.
                    _sharedDisplayLoginService.Value.AttemptLogin().RunAsync();
                });
        }

        /// <summary>
        /// Also callable from outside Startup with true to record that the user asked for the
        /// shutdown.
        /// </summary>
        public void UpdateUserInitiatedShutdown(bool didUserInitiateShutdown)
        {
            try
            {
                // The data is changed on the object that Load returns, and Save is then called
                // with no argument.
                var data = _workstationDataRepo.Load();
                data.UpdateAssemblyPath();
                data.DidUserInitiateShutdown = didUserInitiateShutdown;
                _workstationDataRepo.Save();
            }
            catch (Exception ex)
            {
                // cannot do much without the config file, log the error
                Log.Error("There was an error updating the config file.", ex);
            }
        }
    }
}
