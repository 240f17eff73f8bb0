/*
 * Backs the screen shown after a successful uninstall, exposing its texts from the resource class
 * and a close command that ends the installer UI.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using System;
using System.Windows.Input;

namespace BravaVia.ViewModels
{
    public class UninstallationSuccessViewModel : ViewModelBase
    {
        #region Constructors
        public UninstallationSuccessViewModel(MainWindowViewModel viewModel) : base(viewModel)
        {
            // Do nothing
        }
        #endregion Constructors

        #region Commands
        /// <summary>
        /// Handles the click event on Close button. Closes the UI.
        /// </summary>
        private ICommand _closeCommand;

        /// <summary>
        /// Method to execute close command
        /// </summary>
        public ICommand UninstallCloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // Always executable. BeginInvoke queues the shutdown on Model.Bootstrapper's
                    // dispatcher and returns at once, so the command finishes before the message
                    // loop stops.
                    _closeCommand = new RelayCommand(param =>
                    {
                        Model.Bootstrapper.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // InvokeShutdown on the Bootstrapper dispatcher ends its message loop,
                            // which closes the UI; nothing else is cleaned up here.
                            Bootstrapper.Dispatcher.InvokeShutdown();
                        }));
                        
                    },
                        param => true);
                }
                return _closeCommand;
            }
        }
        #endregion Commands

        #region Properties
        /// <summary>
        /// The text properties have no setters and raise no notifications; each get reads the
        /// resource class afresh.
        /// </summary>
        public string UninstallationSuccessText
        {
            get { return ResourceStrings.strUninstallationSuccessText; }
        }

        public string UninstallFinish
        {
            get {return ResourceStrings.strUninstallFinishHeader; }
        }

        public string CloseButtonText
        {
            get { return ResourceStrings.strCloseButtonText; }
        }

        public string HomeScreenWelcomeText
        {
            get { return ResourceStrings.strHomeScreenWelcomeText; }
        }


        #endregion Properties
    }
}
