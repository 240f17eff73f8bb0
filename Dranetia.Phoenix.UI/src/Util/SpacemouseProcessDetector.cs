/*
 * Looks for running processes with either listed name and, if one exists, shows a topmost, centred
 * error dialog through the modal dialog service. The names are checked in list order, and the loop
 * stops at the first match, so one call shows at most one dialog. The dialog is built and shown
 * inside the action handed to the dispatcher.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Util
{
    public class SpacemouseProcessDetector
    {
        private readonly IDispatcher _dispatcher;
        private readonly IModalDialogService _modalDialogService;
        private ErrorDialogViewModel _3DConnexionError;
        private ErrorDialog _3DConnexionErrorDlg;
        /// <summary>
        /// Process names without the ".exe" extension, as GetProcessesByName expects.
        /// </summary>
        private static readonly List<string> PROCESS_NAMES = new List<string> { "3DxService", "3dxsrvlauncher" };

        public SpacemouseProcessDetector(IDispatcher dispatcher, IModalDialogService modalDialogService)
        {
            _dispatcher = dispatcher;
            _modalDialogService = modalDialogService;
        }
    
        public void WarnIfSpaceMouseSoftwareIsRunning()
        {
            foreach (var process in PROCESS_NAMES)
            {
                if (ShowErrorIfProcessExists(process))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true once the dialog has been requested, which ends the loop in
        /// WarnIfSpaceMouseSoftwareIsRunning.
        /// </summary>
        private bool ShowErrorIfProcessExists(string processName)
        {
            if (Process.GetProcessesByName(processName).Any())
            {
                Show3DConnexionError();

                return true;
            }

            return false;
        }

        private void Show3DConnexionError()
        {
            _dispatcher.Dispatch(() =>
            {
                // Both fields are overwritten on each call, so only the latest dialog and view
                // model stay referenced.
                _3DConnexionError = new ErrorDialogViewModel(PhoenixStrings.SpaceMouseSoftwareWarningTitle, PhoenixStrings.SpaceMouseSoftwareWarningText,
                    PhoenixStrings.SpaceMouseSoftwareErrorText, 512);

                _3DConnexionErrorDlg = new ErrorDialog(_3DConnexionError)
                {
                    Topmost = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                };
                
                _modalDialogService.ShowModalDialog(_3DConnexionErrorDlg);
            });
        }
    }
}
