/*
 * Drives the maintenance screen for an installed bundle, where the user can repair it, uninstall
 * it or exit. Repair and Uninstall first prompt while either monitored process is running. They
 * stop at the error view on an abort or a failed instance check; otherwise they record the mode
 * and ask MainWindowViewModel to plan the matching launch action. When planning completes,
 * PlanComplete reads that recorded mode to open the progress view and apply. State is shared
 * through MainWindowViewModel and Model, and an upgrade run starts the uninstall path straight
 * from the constructor.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BravaVia.Enums;
using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using BravaVia.Utilities;
using BravaVia.Views;
using System;
using System.Diagnostics;
using System.Windows.Input;


namespace BravaVia.ViewModels
{
    public class ModifyInstallationViewModel: ViewModelBase
    {
        #region Constructor
        public ModifyInstallationViewModel(MainWindowViewModel viewModel) : base(viewModel)
        {
            // Subscribed first so that later BurnInstallationState changes on the main view model
            // refresh the bindings here. InitializeEvents must also run before any command,
            // because it attaches the handlers that react to planning.
            MainWindowViewModel.PropertyChanged += MainWindowViewModel_PropertyChanged;
            InitializeEvents();

                // During an upgrade the uninstall runs at once without user input, through the
                // same prompts and checks as a click; it relies on the event hookups made just
                // above.
                if (MainWindowViewModel.InstallerUpgrade)
                    UninstallCommand.Execute(null);


        }
        #endregion Constructor

        #region Events
        /// <summary>
        /// Relays one property change from the main view model as three notifications here, so
        /// views bound to Title, RepairEnabled and UninstallEnabled re-read them; other property
        /// names are ignored.
        /// </summary>
        private void MainWindowViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (nameof(BurnInstallationState) == e.PropertyName)
            {
                OnPropertyChanged("Title");
                OnPropertyChanged("RepairEnabled");
                OnPropertyChanged("UninstallEnabled");
            }
        }
        #endregion Events

        #region Commands
        /// <summary>
        /// Each command is built on first access of its property and then reused, so bindings and
        /// the constructor share one instance.
        /// </summary>
        private ICommand _cancelUninstallerCommand;
        private ICommand _repairCommand;
        private ICommand _uninstallCommand;

        string _repairDirectory;

        /// <summary>
        /// Method to execute repair installation
        /// </summary>
        public ICommand RepairCommand
        {
            get
            {
                if (_repairCommand == null)
                {
                    // Can run only while BurnInstallationState is Present, per the predicate at
                    // the end.
                    _repairCommand = new RelayCommand(param =>
                    {

                        // Each check shows an Abort/Ignore prompt only when its process is found.
                        // The answer reaches IXMERIARetryState through CheckCancel.
                        CheckOpsCenterRunning();
                        CheckVxPlayerRunning();

                        // Trace: the first check finds a process, and the prompt's answer leaves
                        // AppRunning. The loop re-queries, and if the user has meanwhile closed
                        // both processes it exits with the state still AppRunning, which passes
                        // the abort test and reaches the instance check. IXMERIARetryState is not
                        // reset here, so when no process is found and no prompt appears, the value
                        // left from earlier decides these branches.
                        if (MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                        {
                            // The prompts repeat while the answer leaves IXMERIARetryState at
                            // AppRunning. The loop ends on any other state, or once neither process runs.
                            while (MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                            {
                                if (!AnyMonitoredProcessRunning())
                                    break;
                                CheckOpsCenterRunning();
                                CheckVxPlayerRunning();
                            }
                        }
                        if (MainWindowViewModel.IXMERIARetryState == ProcessState.AbortInstaller)
                        {
                            // Setting Applying makes the command predicates, which require
                            // Present, fail; Canceled and the error view then end the run.
                            BurnInstallationState = BurnInstallationState.Applying;
                            MainWindowViewModel.Canceled = true;
                            MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                            return;
                        }
                        // Fails only when CheckMultipleInstance returns false outside an upgrade;
                        // during an upgrade the instance result is ignored and the repair
                        // proceeds.
                        if (!MainWindowViewModel.CheckMultipleInstance() && !MainWindowViewModel.InstallerUpgrade)
                        {
                            BurnInstallationState = BurnInstallationState.Applying;
                            MainWindowViewModel.Canceled = true;
                            MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                            return;
                        }
                        else
                        {
                            // The mode must be set before PlanAction, because PlanComplete reads
                            // InstallationMode to choose the progress view;
                            // SelectedInstallationMode passes the same choice to the main view
                            // model.
                            InstallationMode = InstallationMode.Repair;
                            MainWindowViewModel.SelectedInstallationMode = InstallationMode.Repair;
                            MainWindowViewModel.PlanAction(LaunchAction.Repair);
                        }

                    },
                        param => BurnInstallationState == BurnInstallationState.Present);
                }
                return _repairCommand;
            }
        }


        /// <summary>
        /// Method to execute uninstallation
        /// </summary>
        public ICommand UninstallCommand
        {
            get
            {
                if (_uninstallCommand == null)
                {
                    _uninstallCommand = new RelayCommand(param =>
                    {

                        // Same prompt and loop rules as RepairCommand; only the final mode and
                        // launch action differ.
                        CheckOpsCenterRunning();
                        CheckVxPlayerRunning();


                        if (MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                        {
                            while (MainWindowViewModel.IXMERIARetryState == ProcessState.AppRunning)
                            {
                                if (!AnyMonitoredProcessRunning())
                                    break;
                                CheckOpsCenterRunning();
                                CheckVxPlayerRunning();
                            }
                        }
                        if (MainWindowViewModel.IXMERIARetryState == ProcessState.AbortInstaller)
                        {
                            BurnInstallationState = BurnInstallationState.Applying;
                            MainWindowViewModel.Canceled = true;
                            MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                            return;
                        }
                        // Outside an upgrade a false instance check stops the uninstall; the
                        // constructor's automatic call during an upgrade passes this test whatever
                        // the instance check returns.
                        if (!MainWindowViewModel.CheckMultipleInstance() && !MainWindowViewModel.InstallerUpgrade)
                        {
                            BurnInstallationState = BurnInstallationState.Applying;
                            MainWindowViewModel.Canceled = true;
                            MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                            return;
                        }
                       
                        else
                        {
                            // PlanComplete checks this mode to open the uninstall progress view.
                            InstallationMode = InstallationMode.Uninstall;
                            MainWindowViewModel.PlanAction(LaunchAction.Uninstall);
                        }
                    },
                        param => BurnInstallationState == BurnInstallationState.Present);
                }
                return _uninstallCommand;
            }
        }

        /// <summary>
        /// Method to cancel the current view and go back to previous view
        /// </summary>
        public ICommand CancelUninstallerCommand
        {
            get
            {
                if (_cancelUninstallerCommand == null)
                {
                    // Always executable, so the exit prompt can be opened in any state; the chosen
                    // button is handled by CheckCancel, not here.
                    _cancelUninstallerCommand = new RelayCommand(param =>
                    {
                        MessageBoxModel messageBoxModel = new MessageBoxModel { MainWindowViewModel = MainWindowViewModel };
                        // Shows Exit and Cancel buttons with the exit text and title from
                        // resources; nothing is decided until the callback runs.
                        messageBoxModel.ShowCustomMessage(ResourceStrings.strMessageDialogExitText,
                                                          UIConstants.BUTTON_TEXT_YES,
                                                          false, 
                                                          ResourceStrings.strMessageDialogExitTitleText,
                                                          300.0, 
                                                          UIConstants.BUTTON_TEXT_NO,
                                                          CheckCancel);
                    },
                        param => true);
                }
                return _cancelUninstallerCommand;
            }
        }

        #endregion Commands

        #region Properties
        /// <summary>
        /// These text properties read the resource class on each get, so no copy of the text is
        /// held here.
        /// </summary>
        public string HomeScreenWelcomeText
        {
            get { return ResourceStrings.strHomeScreenWelcomeText; }
        }


        public string ModifiInstallationText
        {
            get { return ResourceStrings.strModifiInstallationText; }
        }

        public string ModifyText
        {
            get { return ResourceStrings.strModifyText; }
        }

        public string RepairButtonText
        {
            get { return ResourceStrings.strRepairButtonText; }
        }

        public string UninstallButtonText
        {
            get { return ResourceStrings.strUninstallButtonText; }
        }

        public string CancelButtonText
        {
            get { return ResourceStrings.strCancelButtonText; }
        }

      

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged.
        /// </summary>
        public string RepairDirectory
        {
            get { return _repairDirectory; }
            set
            {
                _repairDirectory = value;
                OnPropertyChanged(nameof(RepairDirectory));
            }
        }

    

        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Counts processes by name and shows one Abort/Ignore prompt whenever the count is above
        /// zero, whether one or several are running. With none found, the state is left as it was.
        /// </summary>
        public void CheckOpsCenterRunning()
        {
            int opsCenterCount = Process.GetProcessesByName(UtilConstants.OPSCENTER_PROCESS_NAME).Length;
            if (opsCenterCount > 0)
            {
                MessageBoxModel messageBoxModel = new MessageBoxModel { MainWindowViewModel = MainWindowViewModel };
                messageBoxModel.ShowCustomMessage(ResourceStrings.strRetryMessageText,
                                                  UIConstants.BUTTON_TEXT_ABORT,
                                                  false, 
                                                  ResourceStrings.strRetryMessageTitle,
                                                  300.0, 
                                                  UIConstants.BUTTON_TEXT_IGNORE,
                                                  CheckCancel,
                                                  null,
                                                  true);
            }
        }

        /// <summary>
        /// Same pattern as CheckOpsCenterRunning for the second process name, with its own message
        /// text but the same title and buttons.
        /// </summary>
        public void CheckVxPlayerRunning()
        {
            int vxPlayerCount = Process.GetProcessesByName(UtilConstants.VXPLAYER_PROCESS_NAME).Length;
            if (vxPlayerCount > 0)
            {
                MessageBoxModel messageBoxModel = new MessageBoxModel { MainWindowViewModel = MainWindowViewModel };
                messageBoxModel.ShowCustomMessage(ResourceStrings.strStopVxPlayerMessage,
                                                  UIConstants.BUTTON_TEXT_ABORT,
                                                  false, 
                                                  ResourceStrings.strRetryMessageTitle,
                                                  300.0, 
                                                  UIConstants.BUTTON_TEXT_IGNORE,
                                                  CheckCancel,
                                                  null,
                                                  true);
            }
        }

        /// <summary>
        /// Re-queries both names on each call; the retry loops use it as their exit test, so
        /// prompting stops once both processes are gone.
        /// </summary>
        private static bool AnyMonitoredProcessRunning()
        {
            return Process.GetProcessesByName(UtilConstants.OPSCENTER_PROCESS_NAME).Length > 0
                || Process.GetProcessesByName(UtilConstants.VXPLAYER_PROCESS_NAME).Length > 0;
        }
        #endregion Public Methods

        #region Events

        private void InitializeEvents()
        {
            Bootstrapper.PlanComplete += PlanComplete;
            Bootstrapper.Error += ExecuteError;

        }

        /// <summary>
        /// Runs when the bootstrapper finishes planning; the lock serializes it with ExecuteError
        /// on this instance.
        /// </summary>
        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            try
            {
                lock (this)
                {
                    //Modify/upgrade on current version is not allowed for now
                    if (!Model.Upgrade)
                    {
                        // BeginInvoke only queues the view switch on the UI dispatcher and
                        // returns, so ApplyAction below is called right away and may start before
                        // the progress view is shown.
                        Model.Bootstrapper.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (InstallationMode == InstallationMode.Uninstall)
                            {
                                // The completed flags keep a finished uninstall or repair from
                                // reopening its progress view.
                                if (MainWindowViewModel.uninstallCompleted == false)
                                {
                                    MainWindowViewModel.InstallerProgressViewModel.InstallationMode = InstallationMode.Uninstall;

                                    MainWindowViewModel.CurrentView = new InstallerProgressView(MainWindowViewModel.InstallerProgressViewModel);
                                    MainWindowViewModel.InstallerProgressViewModel.StartUniInstallation();
                                }

                            }

                            if (InstallationMode == InstallationMode.Repair)
                            {
                                if( MainWindowViewModel.repairCompleted == false)
                                {
                                    MainWindowViewModel.InstallerProgressViewModel.InstallationMode = InstallationMode.Repair;
                                    MainWindowViewModel.InstallationTitle = ResourceStrings.strRepairTitle;
                                    MainWindowViewModel.CurrentView = new InstallerProgressView(MainWindowViewModel.InstallerProgressViewModel);
                                    MainWindowViewModel.InstallerProgressViewModel.StartRepairInstallation();
                                }
                               
                            }

                        }));

                        // Applying starts only on this non-upgrade path; when Model.Upgrade is
                        // set, completing the plan does nothing here.
                        MainWindowViewModel.ApplyAction();
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Any exception is written to the engine log at verbose level with the LOG_TEXT
                // prefix and then swallowed; no view change is made from here.
                Bootstrapper.Engine.Log(LogLevel.Verbose, UIConstants.LOG_TEXT + ex.ToString());
            }
        }

        /// <summary>
        /// ErrorHandled on the shared Model means only the first reported error switches to the
        /// error view; later errors while it is set are ignored by this handler.
        /// </summary>
        private void ExecuteError(object sender, ErrorEventArgs e)
        {
            lock (this)
            {
                if (!Model.ErrorHandled)
                {
                    Model.ErrorHandled = true;
                    MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                }
            }
        }

        #endregion Events
    }
}
