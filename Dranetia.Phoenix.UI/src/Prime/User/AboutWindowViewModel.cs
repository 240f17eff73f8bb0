/*
 * Backs an About dialog: it shows the available plugins and the version, builds a list of
 * connected sites, and fills in each site's type and ID in the background from its license. The
 * constructor loads the sites synchronously, sorted by display name, and then starts the license
 * query; failures there are only logged. GatherInfoFromDialog builds a text summary of everything
 * shown, which is either copied to the clipboard or handed with a zip path to the support-log
 * helper. The support and logs commands share LogButtonEnabled as a busy flag, so each disables
 * both buttons while it runs and re-enables them afterward.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using NodaTime.Extensions;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Events;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Services;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.PluginsList;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Humanizer;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class AboutWindowViewModel : SeViewModelBase
    {
        #region Private Fields
        
        private readonly LogToSupportHelper _logToSupportHelper;
        private readonly ISerRepository _serRepository;
        private readonly ICommonGlobalWindowManager _globalWindowManager;
        private readonly IViewModelFactory _viewModelFactory;
        /// <summary>
        /// The field is readonly and set once by LoadSystems; QuerySystems later updates the items'
        /// SystemType and SystemID in place.
        /// </summary>
        private readonly IList<AboutWindowSystemModel> _systems;
        private readonly IModalDialogService _modalDialogService;
        #endregion Private Fields
        
        #region Constructor
        
        /// <summary>
        /// The commands are created before the try block, so they exist even if loading the sites
        /// throws. LogButtonEnabled starts true so that the support and logs commands can run at
        /// once.
        /// </summary>
        public AboutWindowViewModel(
            AvailablePluginList listOfPlugins, 
            LogToSupportHelper logToSupportHelper,
            ILoginManager loginManager, 
            ISerRepository serRepository,
            IVersionInformationProvider versionInfoProvider,
            ICommonGlobalWindowManager globalWindowManager, 
            IViewModelFactory viewModelFactory, 
            IModalDialogService modalDialogService)
        {
            _logToSupportHelper = logToSupportHelper;
            _serRepository = serRepository;
            _globalWindowManager = globalWindowManager;
            _viewModelFactory = viewModelFactory;
            _modalDialogService = modalDialogService;

            ListOfPlugins = listOfPlugins.AvailablePlugins;
            Version = versionInfoProvider.GetVersion();
            LogButtonEnabled = true;

            OkayButtonCommand = new RelayCommand<ICloseable>(ExecuteOkayButtonCommand);
            CopyButtonCommand = new RelayCommand(ExecuteCopyButtonCommand);
            SupportButtonCommand =  new RelayCommand(ExecuteSupportButtonCommand, CanExecuteSupportCommand);
            LogsButtonCommand = new RelayCommand<Window>(ExecuteLogsButtonCommand, CanExecuteLogCommand);

            try
            {
                // A missing configuration model counts as single-site mode (false).
                UseMultipleSites = loginManager.ConfigurationModel?.UseMultipleSites ?? false;
                _systems = LoadSystems();
                // The query is started without being awaited because a constructor cannot await.
                // Systems is already filled by LoadSystems at this point, and QuerySystems
                // iterates it.
                QuerySystems().RunAsync();
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }
        
        #endregion Constructor
        
        #region Private Methods

        /// <summary>
        /// Wraps every connected site in a model, gives it a display name that stays distinct when
        /// names clash, copies its system ID, and returns the models sorted by display name.
        /// </summary>
        private IList<AboutWindowSystemModel> LoadSystems()
        {
            var result = new List<AboutWindowSystemModel>();
            var systems = _serRepository.ConnectionStore.GetConnectedSites().ToList();
            foreach (var system in systems)
            {
                var modelSystem = new AboutWindowSystemModel(system);
                // If any other entry has the same name, the address is appended. For example, two
                // sites named "A" at addresses x and y become "A (x)" and "A (y)", while a site
                // with a unique name keeps its plain name.
                if (systems.Any(s => s != system && string.Equals(s.Name, system.Name)))
                {
                    modelSystem.Name = $"{system.Name} ({system.Address})";
                }
                else
                {
                    modelSystem.Name = system.Name;
                }
                modelSystem.SystemID = system.SystemId;
                result.Add(modelSystem);
            }
            // The sort uses the final display name, so sites with clashing names are ordered by
            // their appended address part.
            return result.OrderBy(s => s.Name).ToList();
        }
        
        #region Properties
        /// <summary>
        /// Each entry adds a "Name v.Version" line to the copied summary.
        /// </summary>
        public ObservableCollection<PluginMetaData> ListOfPlugins { get; }
        
        /// <summary>The version of the system.</summary>
        public string Version { get; }

        private string _systemType;

        /// <summary>Gets or sets the system's type.</summary>
        public string SystemType
        {
            // The setter raises a notification only when the value differs. GatherInfoFromDialog
            // appends this value after the product name only when it has a value.
            get => _systemType;
            set
            {
                if (_systemType != value)
                {
                    _systemType = value;
                    this.NotifyPropertyChanged("SystemType");
                }
            }
        }

        public IList<AboutWindowSystemModel> Systems => _systems;
        
        private bool _logButtonEnabled;

        public bool LogButtonEnabled
        {
            // This is the busy flag shared by the support and logs commands: both CanExecute
            // checks read it, and each handler clears it before its work and sets it back
            // afterward. The setter notifies even when the value is unchanged.
            get => _logButtonEnabled;
            set
            {
                _logButtonEnabled = value;
                this.NotifyPropertyChanged("LogButtonEnabled");
            }
        }

        private bool _useMultipleSites;

        public bool UseMultipleSites
        {
            get => _useMultipleSites;
            set => Set(ref _useMultipleSites, value);
        }

        #endregion Properties
        #endregion Private Methods
        
        #region Commands

        #region Public Properties
        public RelayCommand<ICloseable> OkayButtonCommand { get; }

        public RelayCommand CopyButtonCommand { get; }

        public RelayCommand SupportButtonCommand { get; }

        public RelayCommand<Window> LogsButtonCommand { get; }
        #endregion

        #region Command Implementations

        /// <summary>
        /// Handle the '<see cref="OkayButtonCommand" />' event.
        /// </summary>
        /// <param name="closable"></param>
        private void ExecuteOkayButtonCommand(ICloseable closable)
        {
            // With no closable passed, the command does nothing.
            closable?.Close();
        }
        
        /// <summary>
        /// Handle the '<see cref="CopyButtonCommand" />' event.
        /// </summary>
        private void ExecuteCopyButtonCommand()
        {
            try
            {
                // Any clipboard failure is logged at debug level and is otherwise ignored.
                Clipboard.SetDataObject(GatherInfoFromDialog());
            } 
            catch (Exception ex) 
            {
                Log.DebugException(ex);
            }
        }

        private string GatherInfoFromDialog()
        {
            var builder = new StringBuilder();
            builder.AppendLine(PhoenixStrings.AboutWindowProductLine);
            builder.Append(PhoenixStrings.AboutWindowProductName);
            if (SystemType.HasValue())
            {
                builder.AppendFormat(" {0}", SystemType);
            }
            builder.AppendLine($" v.{Version}");
            builder.AppendLine(UseMultipleSites ? PhoenixStrings.MultiServerAccessModeLabel : PhoenixStrings.SingleServerAccessModeLabel);
            foreach (var system in Systems)
            {
                // The values are read from the models as they stand, so sites whose license query
                // has not finished show whatever the models hold at that moment.
                builder.AppendLine($"{system.Name}, {system.SystemType}, {system.SystemID}");
            }
            foreach (var plugin in ListOfPlugins)
            {
                builder.AppendLine($"{plugin.Name} v.{plugin.Version}");
            }
            builder.AppendLine(PhoenixStrings.AboutWindowCopyright);

            return builder.ToString().Trim();
        }
        
        /// <summary>
        /// The window parameter is ignored, so both commands share one condition.
        /// </summary>
        private bool CanExecuteLogCommand(Window window = null)
        {
            return CanExecuteSupportCommand();
        }
        
        private bool CanExecuteSupportCommand()
        {
            return LogButtonEnabled;
        }

        /// <summary>
        /// Handle the '<see cref="SupportButtonCommand" />' event.
        /// </summary>
        private async void ExecuteSupportButtonCommand()
        {
            // This guard prevents a second run from starting while a previous run is still
            // awaiting.
            if (!LogButtonEnabled)
            {
                return;
            }
            LogButtonEnabled = false;
            // Both commands are refreshed because they share the flag, so the logs button is
            // disabled as well.
            SupportButtonCommand.RaiseCanExecuteChanged();
            LogsButtonCommand.RaiseCanExecuteChanged();

            var directoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranetia");
            var fileName = _logToSupportHelper.GetDefaultSupportLogsFileName();
                    
            // The zip is written under CommonApplicationData\Dranetia\ZippedSupportLogs using the
            // helper's default file name.
            var savePath = Path.Combine(Path.Combine(directoryPath, "ZippedSupportLogs"), fileName);
            try
            {
                // Server logs are cleared before the zip is built, on every run.
                _logToSupportHelper.ClearServerLogs();
                // This source is never cancelled here; it only supplies a token for the call and
                // is disposed when the call ends.
                using (var cts = new CancellationTokenSource())
                {
                    await _logToSupportHelper.ZipAndMailLogs(GatherInfoFromDialog(), savePath, cts.Token);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            // This is reached after both a success and a logged failure, because the catch
            // swallows the exception.
            LogButtonEnabled = true;
            SupportButtonCommand.RaiseCanExecuteChanged();
            LogsButtonCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Opens the logs download dialog modally, owned by the passed About window. The flag stays
        /// false until the dialog returns, and finally restores it even when creating or showing
        /// the dialog throws.
        /// </summary>
        private void ExecuteLogsButtonCommand(Window aboutWindow)
        {
            if (!LogButtonEnabled)
            {
                return;
            }
            LogButtonEnabled = false;
            LogsButtonCommand.RaiseCanExecuteChanged();
            SupportButtonCommand.RaiseCanExecuteChanged();
            try
            {
                var logsWindow = _viewModelFactory.CreateDownloadLogsDialogViewModel(_logToSupportHelper);
                _modalDialogService.ShowModalDialog<LogsDownloadWindow>(logsWindow, aboutWindow);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                // On failure the user sees an error dialog with only a close button.
                _globalWindowManager.ShowConfirmationDialog(
                    new ConfirmationDialogViewModel(PhoenixStrings.LogsErrorTitle,
                        PhoenixStrings.LogsErrorText,
                        new DialogButtonCancel(PhoenixStrings.CloseButton)));
            }
            finally
            {
                LogButtonEnabled = true;
                LogsButtonCommand.RaiseCanExecuteChanged();
                SupportButtonCommand.RaiseCanExecuteChanged();
            }
        }
        
        /// <summary>
        /// Runs on a thread-pool task, and Parallel.ForEach processes up to 16 sites at a time. For
        /// each site with a license, SystemType becomes the caption for the license's system type,
        /// and SystemID becomes the company name joined with the site's ID. For example, company
        /// "X" and ID 42 give "X42".
        /// </summary>
        private async Task QuerySystems()
        {
            await Task.Run(() =>
            {
                Parallel.ForEach(Systems, new ParallelOptions { MaxDegreeOfParallelism = 16 }, async (system, status) =>
                {
                    try
                    {
                        // A site that the repository cannot resolve (null) is skipped and keeps
                        // the values set by LoadSystems.
                        var serSystem =  _serRepository.GetSystem(system.WrappedSystem);
                        if (serSystem != null)
                        {
                            var license = await serSystem.GetLicenseAsync();
                            if (license != null)
                            {
                                system.SystemType = SystemTypeToCaptionConverter.GetCaption(license.System_Type.ToString());
                                system.SystemID = license.Company_Name + serSystem.ID;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one site is logged and does not stop the other sites.
                        Log.DebugException(ex);
                    }
                });
            });
        }

        #endregion Command Implementations
        #endregion Commands
    }
}
