/*
 * Backs the advanced installation options screen, where the user picks an install folder and turns
 * the enhanced-decoder option on or off before going back to the home view. The constructor fills
 * both values from fixed defaults when MainWindowViewModel.EnableUpgrade is set, and otherwise
 * from the values last saved on MainWindowViewModel. OK checks the folder's drive root, then saves
 * the folder and the decoder flag on MainWindowViewModel and in the bootstrapper engine variables
 * "InstallFolder" and "UseEnhancedDecoder" before switching views. Cancel restores the saved
 * values instead. A bootstrapper Error handler switches to the error view on the first error that
 * reaches this instance.
 */
using BravaVia.Utilities;
using BravaVia.Helpers;
using System;
using System.ComponentModel;
using System.Runtime;
using System.Windows.Forms;
using System.Windows.Input;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;


namespace BravaVia.ViewModels
{
    public class AdvancedInstallationOptionViewModel : ViewModelBase
    {
        private ICommand _okAdvancedOptionCommand;
        private ICommand _cancelAdvancedOptionCommand;
        private ICommand _browseInstallDirectoryCommand;
        private string _previnstallationDirectory;
        private bool isFocused;

		public bool _enableCustomPath;

        /// <summary>
        /// Mirrors MainWindowViewModel.EnableUpgrade directly, so it has no backing field and
        /// raises no change notification of its own.
        /// </summary>
        public bool EnableCustomPath { get { return MainWindowViewModel.EnableUpgrade; } }

		public bool _isEnhancedDecoder = true;

        /// <summary>
        /// Starting value only; the constructor always overwrites it through the
        /// InstallationDirectory setter.
        /// </summary>
        private string _installationDirectory = @"C:\Program Files\Dranetia\VideoXpert\VxOpsCenter";
        public AdvancedInstallationOptionViewModel(MainWindowViewModel viewModel) : base(viewModel)
        {
            // On upgrade the folder and decoder choice reset to defaults, and the folder is copied
            // back to MainWindowViewModel so the shared value matches the screen; otherwise
            // earlier choices are restored.
            if (MainWindowViewModel.EnableUpgrade)
            {
                InstallationDirectory = @"C:\Program Files\Dranetia\VideoXpert\VxOpsCenter";
                MainWindowViewModel.InstallationDirectory = InstallationDirectory;
                IsEnhancedDecoder = true;
            }
            else
            {
                InstallationDirectory = MainWindowViewModel.InstallationDirectory;
                IsEnhancedDecoder = MainWindowViewModel.PreviousDecoderStatus;
            }

            // Each new instance adds its own handler to Bootstrapper.Error.
            Bootstrapper.Error += new EventHandler<ErrorEventArgs>(this.ExecuteError);

        }

        /// <summary>
        /// Creates the RelayCommand on first access and returns that same instance afterwards; its
        /// CanExecute always returns true.
        /// </summary>
        public ICommand OkAdvancedOptionCommand
        {
            get
            {
                
                if (_okAdvancedOptionCommand == null)

                {
                    _okAdvancedOptionCommand = new RelayCommand(param =>
                    {
                        // Accepts the folder when its drive root exists, e.g. "D:\Apps\X" passes
                        // if "D:\" exists, even when the folder itself does not.
                        if (ValidateDrive() && !string.IsNullOrEmpty(InstallationDirectory))
                        {
                            MainWindowViewModel.InstallationDirectory = InstallationDirectory;
                            _previnstallationDirectory = MainWindowViewModel.InstallationDirectory;
                            // The engine variable is written only on this success path, so a
                            // rejected folder never reaches the bootstrapper.
                            Model.Bootstrapper.Engine.StringVariables["InstallFolder"] = InstallationDirectory;
                        }
                        else
                        {
                            MessageBoxModel messsage = new MessageBoxModel()
                            {
                                MainWindowViewModel = MainWindowViewModel
                            };
                            // After the message the field is cleared and DataIsFocused raises its
                            // notification; the return skips the decoder and view updates, so the
                            // user stays on this screen.
                            messsage.ShowCustomMessage(ResourceStrings.strInstallationPathError, "OK", false, ResourceStrings.strInstallationPathErrorTitle, 300);
                            InstallationDirectory = string.Empty;
                            DataIsFocused = true;
                            return;
						}
						MainWindowViewModel.PreviousDecoderStatus = IsEnhancedDecoder;
                        // Convert.ToInt16 turns true into 1 and false into 0 for the numeric
                        // engine variable.
                        Model.Bootstrapper.Engine.NumericVariables["UseEnhancedDecoder"] = Convert.ToInt16(IsEnhancedDecoder);
                        MainWindowViewModel.CurrentView = MainWindowViewModel.InstallerHomeView;
                    }, param => true);

                }
                return _okAdvancedOptionCommand;
            }
        }
        /// <summary>
        /// Throws away unsaved edits by reloading the last values stored on MainWindowViewModel, so
        /// the next visit shows what was last accepted.
        /// </summary>
        public ICommand CancelAdvancedOptionCommand
        {
            get
            {
                
                if (_cancelAdvancedOptionCommand == null)

                {
                    _cancelAdvancedOptionCommand = new RelayCommand(param =>
                    {
                        InstallationDirectory = MainWindowViewModel.InstallationDirectory;
                        IsEnhancedDecoder = MainWindowViewModel.PreviousDecoderStatus;
                        MainWindowViewModel.CurrentView = MainWindowViewModel.InstallerHomeView;
                    }, param => true);

                }
                return _cancelAdvancedOptionCommand;
            }
        }
        public ICommand BrowseInstallDirectoryCommand
        {

            get
            {
                
                if (_browseInstallDirectoryCommand == null)

                {
                    _browseInstallDirectoryCommand = new RelayCommand(param =>
                    {
                        // GetSelectedFolder already sets the property itself; here its returned
                        // value is assigned once more.
                        InstallationDirectory= GetSelectedFolder(InstallationDirectory);
                        return;
                    }, param => true);

                }
                return _browseInstallDirectoryCommand;

            }
        }
        /// <summary>
        /// Model.ErrorHandled makes sure only the first error switches to the error view and later
        /// errors are ignored; the lock keeps two calls on this instance from both passing the
        /// check.
        /// </summary>
        private void ExecuteError(object sender, ErrorEventArgs e)
        {
            lock (this)
            {
                string errireText = e.ErrorMessage;

                if (!Model.ErrorHandled)
                {
                    Model.ErrorHandled = true;
                    MainWindowViewModel.CurrentView = MainWindowViewModel.ErrorView;
                }
            }
        }
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value has not changed.
        /// </summary>
        public string InstallationDirectory
        {
            get 
            {
                return _installationDirectory;
            }
            set 
            {
                _installationDirectory = value; 
                OnPropertyChanged("InstallationDirectory");
            }
        }
        public bool IsEnhancedDecoder
        {
            get 
            {
                return _isEnhancedDecoder;
            }
            set
            {

                _isEnhancedDecoder = value;
                OnPropertyChanged("IsEnhancedDecoder");
            }
        }
        public bool DataIsFocused
        {
            get { return isFocused; }
            set
            {
                isFocused = value;
                OnPropertyChanged("DataIsFocused");
            }
        }
        /// <summary>
        /// Read-only localized labels for binding, fetched from the resource strings on each get.
        /// </summary>
        public string HomeScreenWelcomeText
        {
            get { return ResourceStrings.strHomeScreenWelcomeText; }
        }
        public string AdvancedInstallationOptionsHeadText
        {
            get { return ResourceStrings.strAdvancedInstallationOptionsHeadText; }
        }
        public string InstalllocationHeadText
        {
            get { return ResourceStrings.strInstalllocationHeadText; }
        }
        public string EnhancedDecoderCheckboxText
        {
            get { return ResourceStrings.strEnhancedDecoderCheckboxText; }
        }
        public string OKButtonText
        {
            get { return ResourceStrings.strOKButtonText; }
        }
        public string CancelButtonText
        {
            get { return ResourceStrings.strCancelButtonText; }
        }
        public string InstallationDirectoryBrowseTootipText
        {
            get { return ResourceStrings.strInstallationDirectoryBrowseTootipText; }
        }
        public string SelectionCustomScreenInstalltionDirectoryText
        {
            get { return ResourceStrings.strSelectionCustomScreenInstalltionDirectoryText; }
        }
        public string SelectionCustomScreenInstalltionDirectoryInfoTootipText
        {
            get { return ResourceStrings.strSelectionCustomScreenInstalltionDirectoryInfoTootipText; }
        } 
        public string SelectionScreenApplicationBrowseTootipText
        {
            get { return ResourceStrings.strSelectionScreenApplicationBrowseTootipText; }
        }
        /// <summary>
        /// Opens a folder dialog rooted at the Desktop with an empty starting selection. On OK it
        /// stores the chosen path, or the default path if the selection is empty; on Cancel the
        /// property keeps its value, which is returned either way.
        /// </summary>
        private string GetSelectedFolder(string initialPath)
        {
            initialPath = System.IO.Directory.Exists(initialPath) ? initialPath : "";

            var vistaFolderDialog = new FolderBrowserDialogEx
            {
                Description = ResourceStrings.strFolderDescription,
                ShowNewFolderButton = true,
                ShowEditBox = true,
                SelectedPath = "",
                ShowFullPathInEditBox = false,
            };

            vistaFolderDialog.RootFolder = System.Environment.SpecialFolder.Desktop;

            if (vistaFolderDialog.ShowDialog() == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(vistaFolderDialog.SelectedPath))
                {
                    InstallationDirectory = vistaFolderDialog.SelectedPath;
                }
                else
                {
                    InstallationDirectory = @"C:\Program Files\Dranetia\VideoXpert\VxOpsCenter";
                }
            }

            return InstallationDirectory;
        }
        
        /// <summary>
        /// Path.GetPathRoot("C:\Program Files\X") gives "C:\", which is then checked for existence;
        /// a relative path such as "Apps" has root "", which Directory.Exists reports as missing,
        /// so it is rejected.
        /// </summary>
        private bool ValidDrive(string path)
        {
            // Always Validate Null Data
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (!System.IO.Directory.Exists(System.IO.Path.GetPathRoot(path)))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Applies ValidDrive to the current InstallationDirectory value.
        /// </summary>
        private bool ValidateDrive()
        {
            if (ValidDrive(InstallationDirectory))
            {
                return true;
            }
            return false;
        }
    }







}
