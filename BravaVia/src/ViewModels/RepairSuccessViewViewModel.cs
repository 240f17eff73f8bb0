/*
 * Backs the screen shown after a successful repair: its texts come from the resource class, and a
 * restart command reboots the machine and closes the installer UI.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace BravaVia.ViewModels
{
	public class RepairSuccessViewViewModel : ViewModelBase
    {
		#region Constructor

		public RepairSuccessViewViewModel( MainWindowViewModel mainViewModel ) : base(mainViewModel)
		{ 
		}
		#endregion

		
		#region Events Hookup
		/// <summary>
		/// Attaches ExecuteError to the bootstrapper's Error event.
		/// </summary>
		private void InitializeEvents()
		{
            Bootstrapper.Error += ExecuteError;
		}


        #endregion Events Hookup

        #region Properties
        public string HomeScreenWelcomeText
        {
            get { return ResourceStrings.strHomeScreenWelcomeText; }
        }
        public string CloseButtonText
        {
            get { return ResourceStrings.strCloseButtonText; }
        }

        public string RestartButtonText
        {
            get { return ResourceStrings.strRestartButtonText; }
        }

        public string RepairSuccessText
        {
            get { return ResourceStrings.strRepairSuccessText; }
        }

        public string RepairFinish
        {
            get { return ResourceStrings.strRepairFinish; }
        }

        #endregion Properties

        #region Commands
        /// <summary>
        /// Restart is done using shutdown.exe
        /// </summary>
        private ICommand _restartCommand;

        /// <summary>
        /// Method to execute restart command
        /// </summary>
        public ICommand RestartCommand
        {
            get
            {
                if (_restartCommand == null)
                {
                    // Always executable. Invoke waits until the dispatcher has run the block,
                    // which starts shutdown.exe with -r (restart) and -t 0 (no delay) before
                    // shutting the dispatcher down.
                    _restartCommand = new RelayCommand(param =>
                    {
                        Model.Bootstrapper.Dispatcher.Invoke(new Action(() =>
                        {
                              ProcessStartInfo proc = new ProcessStartInfo();
                              proc.FileName = "shutdown.exe";
                              proc.Arguments = "-r -t 0";
                              Process.Start(proc);
                              // Shutting down the dispatcher ends its message loop and closes this
                              // UI; the restart is only requested, not awaited.
                              Bootstrapper.Dispatcher.InvokeShutdown();
                        }));
                        },
                        param => true);
                }
                return _restartCommand;
            }
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Unlike the maintenance screen's handler, this one does not check ErrorHandled first, so
        /// every reported error sets the flag and switches to the error view again.
        /// </summary>
        private void ExecuteError(object sender, ErrorEventArgs e)
        {
            lock (this)
            {

                    Model.ErrorHandled = true;
                    MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
            }
        }
        #endregion
    }
}
