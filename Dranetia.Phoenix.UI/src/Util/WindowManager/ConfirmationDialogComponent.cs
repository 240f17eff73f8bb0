/*
 * Shows modal confirmation and shutdown-confirmation dialogs through the modal dialog service.
 * When an owner window is found, the dialog is centered on it; otherwise it is centered on the
 * screen. The other confirmation overloads pass their work to the Window overload: an ISerWindow
 * owner is mapped to a Window through the workspace manager, and an owner view model is matched to
 * an open window by its DataContext. Each public method cleans up the dialog view model in a
 * finally block, logs any exception and then returns false. A null result from the modal dialog
 * service is returned unchanged.
 */
using System;
using System.Linq;
using System.Windows;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Dialogs;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    public class ConfirmationDialogComponent : IConfirmationDialogComponent
    {
        private readonly WindowManagerStateInfo _stateInfo;
        /// <summary>
        /// Lazy, so the workspace manager is only resolved when a caller passes an ISerWindow
        /// owner.
        /// </summary>
        private readonly Lazy<IWorkspaceManager> _workspaceManager;
        private readonly IModalDialogService _modalDialogService;

        public ConfirmationDialogComponent(Lazy<IWorkspaceManager> workspaceManager, WindowManagerStateInfo stateInfo, IModalDialogService modalDialogService)
        {
            _workspaceManager = workspaceManager;
            _stateInfo = stateInfo;
            _modalDialogService = modalDialogService;
        }


        public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, ISerWindow owner = null)
        {
            try
            {
                Window serWindow = null;
                if (owner != null)
                {
                    serWindow = _workspaceManager.Value.GetWindow(owner);
                }
                return ShowConfirmationDialog(viewModel, serWindow);
            }
            catch (Exception e)
            {
                Log.WarnException(e);
            }
            finally
            {
                viewModel.Cleanup();
            }

            // Reached only after an exception was logged, so a failure looks the same to the
            // caller as a declined dialog.
            return false;
        }

        public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, Window owningWindow)
        {
            try
            {
                var dispatcher = Application.Current.Dispatcher;
                var dialogStartupLocation = WindowStartupLocation.CenterScreen;
                if (owningWindow != null)
                {
                    // The dialog is created and shown on the thread that owns the owner window,
                    // because WPF rejects setting Owner to a window from another thread. The owner
                    // is activated first so the dialog comes up over it.
                    dispatcher = owningWindow.Dispatcher;
                    dispatcher.Invoke(owningWindow.Activate);
                    dialogStartupLocation = WindowStartupLocation.CenterOwner;
                }

                return dispatcher.Invoke(() =>
                {
                    var dlg = new ConfirmationDialog(viewModel)
                    {
                        Owner = owningWindow,
                        Topmost = true,
                        WindowStartupLocation = dialogStartupLocation
                    };
                    return _modalDialogService.ShowModalDialog(dlg);
                });
            }
            catch (Exception e)
            {
                Log.WarnException(e);
            }
            finally
            {
                viewModel.Cleanup();
            }

            return false;
        }

        public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, CommonViewModelBase ownerViewModel)
        {
            // Matches on DataContext by reference and takes the first hit. If no window matches,
            // for example when the view model is shown in no window, the main window becomes the
            // owner.
            var ownerWindow = Application.Current.Windows.OfType<Window>().Where(w => w.DataContext == ownerViewModel).FirstOrDefault();
            if (ownerWindow == null)
            {
                ownerWindow = Application.Current.MainWindow;
            }
            return ShowConfirmationDialog(viewModel, ownerWindow);
        }

        public bool? ShowShutdownConfirmationDialog(ShutdownConfirmationDialogViewModel viewModel, ISerWindow owner = null, Window ownerWindow = null)
        {
            try
            {
                var serDialog = new ShutdownConfirmationDialog(viewModel);

                if (owner != null)
                {
                    var window = _workspaceManager.Value.GetWindow(owner);
                    if (window != null)
                    {
                        window.Activate();
                        serDialog.Owner = window;
                        serDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }
                }
                // When both owners are given, this explicit Window replaces the one resolved from
                // the ISerWindow.
                if (ownerWindow != null)
                {
                    serDialog.Owner = ownerWindow;
                    serDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                serDialog.Topmost = true;
                // Unlike the confirmation overloads, this runs on the calling thread without going
                // through a dispatcher, and failures are logged at debug level rather than as
                // warnings.
                return _modalDialogService.ShowModalDialog(serDialog);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            finally
            {
                viewModel.Cleanup();
            }

            return false;
        }
    }
}
