/*
 * A base view model for a dialog that edits one server connection. It holds the address, port,
 * SSL, bandwidth, latency and protocol settings, and a list of custom column names that is shared
 * across all configured sites. Test Connection asks for credentials, creates a client to fetch the
 * server's system name, and uses that name to flag a clash with other sites. Custom field edits
 * stay in CustomFields, with deletions marked by a null Name, until Save runs
 * UpdateCustomFieldConfig. Only then do they reach every site in ConfigurationModel, before the
 * subclass's SaveSystem persists the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Core;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using Unity.Resolution;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public abstract class ConfigureSystemConnectionWindowViewModel : SeViewModelBase
    {
        /// <summary>
        /// Upper bound on CustomFields; CanExecuteAddCustomFieldCommand disables adding once the
        /// count reaches this value.
        /// </summary>
        public const int MAX_CUSTOM_COLUMNS = 100;
        private readonly ILoginManager _loginManager;
        protected readonly IGlobalWindowManager _globalWindowManager;
        protected readonly ISerClientFactory _serClientFactory;
        protected readonly ISchedulerFactory _schedulerFactory;
        /// <summary>
        /// Built lazily by BandwidthValues and cached for the life of the view model.
        /// </summary>
        private Dictionary<ServerConnectionBandwidth, string> _bandwidthValues;

        public Dictionary<ServerConnectionBandwidth, string> BandwidthValues
        {
            get
            {
                // The first get creates the dictionary with localized unit labels, and later gets
                // return the same instance.
                return _bandwidthValues ?? (_bandwidthValues = new Dictionary<ServerConnectionBandwidth, string>
                {
                    { ServerConnectionBandwidth.Limit512Kbps, string.Format("512 {0}", PhoenixStrings.Kbps) },
                    { ServerConnectionBandwidth.Limit1Mbps, string.Format("1 {0}", PhoenixStrings.Mbps) },
                    { ServerConnectionBandwidth.Limit5Mbps, string.Format("5 {0}", PhoenixStrings.Mbps) },
                    { ServerConnectionBandwidth.Limit10Mbps, string.Format("10 {0}", PhoenixStrings.Mbps) },
                    { ServerConnectionBandwidth.Limit50Mbps, string.Format("50 {0}", PhoenixStrings.Mbps) },
                    { ServerConnectionBandwidth.Limit100Mbps, string.Format("100 {0}", PhoenixStrings.Mbps) },
                    { ServerConnectionBandwidth.Limit1Gbps, string.Format("1 {0}", PhoenixStrings.Gbps) },
                    { ServerConnectionBandwidth.Unlimited, string.Format("10 {0}", PhoenixStrings.Gbps) }
                });
            }
        }

        /// <summary>
        /// Starts as false, so a window closed without an explicit result reads as not confirmed.
        /// </summary>
        public bool? DialogResult { get; set; } = false;

        private string _errorMessage;

        private string _notes;

        private bool _showHiddenOptions;

        private ConfigurationModel _configurationModel;

        private string _duplicateSystemNameInfoText;

        private string _systemName;

        private bool _testConnectionInProgress;

        private bool _warnOnInsecureCertificate;

        private bool _isConnectionSuccessful;

        private bool _isConnectionFailed;

        private bool _isDuplicateNamesExist;

        /// <summary>
        /// Read by CheckForDuplicateSystemName so that a site found at this address is not reported
        /// as a clash with the entry being edited.
        /// </summary>
        protected string _originalServerAddress;

        private bool _useFixedLatency;

        protected ConfigureSystemConnectionWindowViewModel(IGlobalWindowManager globalWindowManager, ILoginManager loginManager,
            ISerClientFactory serClientFactory, ConfigurationModel configurationModel, ISchedulerFactory schedulerFactory)
        {
            _loginManager = loginManager;
            _globalWindowManager = globalWindowManager;
            _serClientFactory = serClientFactory;
            _configurationModel = configurationModel;
            _schedulerFactory = schedulerFactory;
            // Save and Test have CanExecute predicates that need a non-empty ServerAddress. Add is
            // limited by MAX_CUSTOM_COLUMNS, and Delete and Edit need a non-empty CustomFields.
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
            SaveSystemConnectionCommand = new RelayCommand<object>(ExecuteSaveSystemCommand, CanExecuteSaveSystemCommand);
            TestSystemConnectionCommand = new RelayCommand(ExecuteTestSystemConnectionCommand, CanExecuteTestSystemConnectionCommand);
            ShowHiddenOptionsCommand = new RelayCommand(ExecuteShowHiddenOptionsCommand);
            UseSSLChangedCommand = new RelayCommand(ExecuteUseSSLChangedCommand);
            AddCustomFieldCommand = new RelayCommand(ExecuteAddCustomFieldCommand, CanExecuteAddCustomFieldCommand);
            DeleteCustomFieldCommand = new RelayCommand<CustomFieldModel>(ExecuteDeleteCustomFieldCommand, CanExecuteDeleteCustomFieldCommand);
            EditCustomFieldCommand = new RelayCommand<CustomFieldModel>(ExecuteEditCustomFieldCommand, CanExecuteEditCustomFieldCommand);
            // Watches this instance's own ServerAddress changes so multicast availability follows
            // the address. Cleanup removes the handler.
            PropertyChanged += ConfigureSystemConnectionWindowViewModel_PropertyChanged;
            // Must run after _configurationModel is assigned, because it reads
            // ConfigurationModel.Sites to build the shared field list.
            InitializeCustomFields();
        }

        private void ConfigureSystemConnectionWindowViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Compares the raw property name string, so it must match the name that the
            // ServerAddress setter passes to NotifyPropertyChanged.
            if (e.PropertyName == "ServerAddress")
            {
                LocalhostDisallowsMulticast();
            }
        }

        protected void LocalhostDisallowsMulticast()
        {
            if (!string.IsNullOrEmpty(ServerAddress) &&
                (String.Equals("localhost", ServerAddress, StringComparison.OrdinalIgnoreCase) || string.Equals("127.0.0.1", ServerAddress, StringComparison.OrdinalIgnoreCase)))
            {
                MulticastAllowed = false;
                // Clears only the MulticastRTP flag and leaves any other bits in DesiredProtocol
                // unchanged.
                DesiredProtocol &= ~ProtocolType.MulticastRTP;
            }
            else
            {
                // Only re-enables the choice. A MulticastRTP bit cleared earlier is not set back,
                // so the user has to select it again.
                MulticastAllowed = true;
            }
        }

        public RelayCommand<ICloseable> CancelCommand { get; private set; }

        public RelayCommand<object> SaveSystemConnectionCommand { get; private set; }

        public RelayCommand TestSystemConnectionCommand { get; private set; }

        public RelayCommand ShowHiddenOptionsCommand { get; private set; }

        public RelayCommand UseSSLChangedCommand { get; private set; }

        public RelayCommand AddCustomFieldCommand { get; private set; }

        public RelayCommand<CustomFieldModel> DeleteCustomFieldCommand { get; private set; }

        public RelayCommand<CustomFieldModel> EditCustomFieldCommand { get; private set; }

        private string _serverAddress = "";
        /// <summary>
        /// The StringLength and Range annotations on these properties give the limits that
        /// ValidateProperty checks against.
        /// </summary>
        [DataMember]
        [StringLength(50)]
        public string ServerAddress
        {
            get { return _serverAddress; }
            set
            {
                // Surrounding whitespace is trimmed before the IPv6 cleanup, so " ::1 " and "::1"
                // are stored the same way.
                _serverAddress = value?.Trim();
                _serverAddress = _serverAddress.CleanupIpv6Address();
                ValidateProperty("ServerAddress", value);
                // Raising this notification also runs the multicast check through the
                // constructor's PropertyChanged handler.
                NotifyPropertyChanged("ServerAddress");
            }
        }

        /// <summary>
        /// Starts at the SSL port to match _serverUseSSL, whose default is true.
        /// </summary>
        private int _serverPort = ConfigurationModel.SSL_PORT;
        [DataMember]
        [Range(1, 65535)]
        public int ServerPort
        {
            get { return _serverPort; }
            set
            {
                _serverPort = value;
                ValidateProperty("ServerPort", value);
                NotifyPropertyChanged("ServerPort");
            }
        }

        private bool _serverUseSSL = true;
        public bool ServerUseSSL
        {
            get { return _serverUseSSL; }
            set
            {
                _serverUseSSL = value;
                NotifyPropertyChanged("ServerUseSSL");
            }
        }

        private ServerConnectionBandwidth _serverConnectionBandwidth = ServerConnectionBandwidth.Unlimited;
        public ServerConnectionBandwidth ServerConnectionBandwidth
        {
            get { return _serverConnectionBandwidth; }
            set
            {
                _serverConnectionBandwidth = value;
                NotifyPropertyChanged("ServerConnectionBandwidth");
            }
        }

        [DataMember]
        public bool UseFixedLatency
        {
            get { return _useFixedLatency; }
            set { Set(ref _useFixedLatency, value); }
        }

        /// <summary>
        /// Default of 1500 ms, inside the declared 0 to 2000 range.
        /// </summary>
        private uint _rtpLiveLatencyMs = 1500;
        [DataMember]
        [Range(0, 2000)]
        public uint RtpLiveLatencyMs
        {
            get { return _rtpLiveLatencyMs; }
            set { Set(ref _rtpLiveLatencyMs, value); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { Set(ref _errorMessage, value); }
        }
        public ILoginManager LoginManager
        {
            get { return _loginManager; }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                NotifyPropertyChanged("Notes");
            }
        }

        public bool ShowHiddenOptions
        {
            get { return _showHiddenOptions; }
            set
            {
                _showHiddenOptions = value;
                NotifyPropertyChanged("ShowHiddenOptions");
            }
        }

        public bool IsConnectionSuccessful
        {
            get { return _isConnectionSuccessful; }
            set
            {
                _isConnectionSuccessful = value;
                NotifyPropertyChanged("IsConnectionSuccessful");
            }
        }

        public bool IsConnectionFailed
        {
            get { return _isConnectionFailed; }
            set
            {
                _isConnectionFailed = value;
                NotifyPropertyChanged("IsConnectionFailed");
            }
        }

        public bool IsDuplicateNamesExist
        {
            get { return _isDuplicateNamesExist; }
            set
            {
                _isDuplicateNamesExist = value;
                NotifyPropertyChanged("IsDuplicateNamesExist");
            }
        }

        public string DuplicateSystemNameInfoText
        {
            get { return _duplicateSystemNameInfoText; }
            set
            {
                _duplicateSystemNameInfoText = value;
                NotifyPropertyChanged("DuplicateSystemNameInfoText");
            }
        }

        public bool TestConnectionInProgress
        {
            get { return _testConnectionInProgress; }
            set
            {
                _testConnectionInProgress = value;
                NotifyPropertyChanged("TestConnectionInProgress");
            }
        }

        public string SystemName
        {
            get { return _systemName; }
            set
            {
                _systemName = value;
                NotifyPropertyChanged("SystemName");
            }
        }

        /// <summary>
        /// Used as a flags value: LocalhostDisallowsMulticast removes MulticastRTP from it with a
        /// bitwise mask.
        /// </summary>
        private ProtocolType _desiredProtocol = ProtocolType.RTPOverHTTPS;
        public ProtocolType DesiredProtocol
        {
            get { return _desiredProtocol; }
            set { Set(ref _desiredProtocol, value); }
        }

        private bool _multicastAllowed = true;
        public bool MulticastAllowed
        {
            get { return _multicastAllowed; }
            set
            {
                // Notifies only on a real change, so repeated address edits that keep the same
                // loopback state raise no MulticastAllowed events.
                if (_multicastAllowed != value)
                {
                    _multicastAllowed = value;
                    NotifyPropertyChanged(nameof(MulticastAllowed));
                }
            }
        }

        public bool WarnOnInsecureCertificate
        {
            get { return _warnOnInsecureCertificate; }
            set
            {
                _warnOnInsecureCertificate = value;
                NotifyPropertyChanged("WarnOnInsecureCertificate");
            }
        }

        /// <summary>
        /// Each entry is a column name shared by all sites. A null or empty Name marks a pending
        /// deletion until UpdateCustomFieldConfig runs.
        /// </summary>
        private ObservableCollection<CustomFieldModel> _customFields = new ObservableCollection<CustomFieldModel>();
        public ObservableCollection<CustomFieldModel> CustomFields
        {
            get { return _customFields; }
            set { Set(ref _customFields, value); }
        }

        public ConfigurationModel ConfigurationModel
        {
            get { return _configurationModel; }
            set { Set(ref _configurationModel, value); }
        }

        private bool _userCanCancelChanges = true;
        public bool UserCanCancelChanges
        {
            get { return _userCanCancelChanges; }
            set { Set(ref _userCanCancelChanges, value); }
        }

        private void ExecuteCancelCommand(ICloseable windowCloseable)
        {
            // A null parameter does nothing, so Cancel only closes when the view passes its
            // closeable window.
            windowCloseable?.Close();
        }

        private bool CanExecuteSaveSystemCommand(object parameter)
        {
            return !string.IsNullOrEmpty(ServerAddress);
        }

        private void ExecuteSaveSystemCommand(object parameter)
        {
            // Custom field changes are pushed into every site first, so SaveSystem in the subclass
            // persists a ConfigurationModel that already holds them.
            UpdateCustomFieldConfig();
            // A parameter that is not an ICloseable reaches SaveSystem as null.
            var windowCloseable = parameter as ICloseable;
            SaveSystem(windowCloseable);
        }

        protected abstract void SaveSystem(ICloseable windowCloseable);

        /// <summary>
        /// Runs as async void from a command, so every exception is caught and logged here rather
        /// than left to escape.
        /// </summary>
        private async void ExecuteTestSystemConnectionCommand()
        {
            try
            {
                // All three result flags are reset before the dialog opens, so leftover state from
                // an earlier test is gone even if the user cancels.
                IsConnectionSuccessful = false;
                IsConnectionFailed = false;
                IsDuplicateNamesExist = false;

                var userCredentialsWindowViewModel = ViewModelLocator.LocateViewModel<UserCredentialsWindowViewModel>(new ParameterOverride(
                    "serverAddress", ServerAddress));

                var dialogResult = _globalWindowManager.ShowUserCredentialsDialog(userCredentialsWindowViewModel);
                // A null or false dialog result means the user backed out. The method returns with
                // no connection attempt.
                if (dialogResult == null || dialogResult.Value == false)
                {
                    return;
                }

                var username = userCredentialsWindowViewModel.Username;
                // With single sign-on, the ticket is sent and the password is empty. Otherwise the
                // password is sent and the ticket is empty.
                var password = userCredentialsWindowViewModel.UseSingleSignOn ? string.Empty : userCredentialsWindowViewModel.Password;
                var ssoTicket = userCredentialsWindowViewModel.UseSingleSignOn ? userCredentialsWindowViewModel.SSOTicket : string.Empty;

                await TestConnection(username, password, ssoTicket);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        private async Task TestConnection(string username, string password, string ssoTicket)
        {
            IsConnectionSuccessful = await TestNormalConnnection(username, password, ssoTicket);
            // Exactly one of the two flags ends up true after a completed test, so the view can
            // show either a success state or a failure state.
            IsConnectionFailed = !IsConnectionSuccessful;
        }

        /// <summary>
        /// Returns true if a client was created and the system was fetched. It also returns true if
        /// the server reported that the password must be reset. Any other failure returns false.
        /// </summary>
        private async Task<bool> TestNormalConnnection(string username, string password, string ssoTicket)
        {
            // Holds CanExecuteTestSystemConnectionCommand false while the attempt runs. The
            // finally block clears it on every path.
            TestConnectionInProgress = true;
            ISerenityClient serClient = null;
            try
            {
                serClient = await _serClientFactory.CreateClientAsync(ServerAddress, username, password, ServerPort, ServerUseSSL, _loginManager.GetWorkstationId(),
                    memberId: this.GetMethodName(), ssoTicket: ssoTicket);
                // A null client from the factory counts as a failed test, with nothing logged.
                if (serClient == null)
                {
                    return false;
                }
                var iSerSystem = await serClient.GetSystemAsync();
                // The system name from the server feeds the duplicate check and becomes
                // SystemName.
                CheckForDuplicateSystemName(iSerSystem.Name, ServerAddress);
                return true;
            }
            catch (Exception ex)
            {
                var ser = ex as SerenityException;
                if (ser != null)
                {
                    Log.DebugException(ser);
                    // A 403 with the password-reset code means the credentials reached the server.
                    // The change-password window is shown and the test counts as successful.
                    if (ser.HttpCode == HttpStatusCode.Forbidden && ser.Code == SerenityCode.UserCannotLoginPasswordNeedsReset)
                    {
                        var changePasswordWindowVm = new ChangePasswordWindowViewModel(_schedulerFactory, ser.SerenityError, username, ServerAddress, true);
                        _globalWindowManager.ShowChangePasswordWindow(changePasswordWindowVm);
                        return true;
                    }
                }
                Log.DebugException(ex);
                return false;
            }
            finally
            {
                // The client is disposed on every path, including early returns and caught
                // exceptions.
                serClient?.Dispose();
                TestConnectionInProgress = false;
            }
        }

        private void CheckForDuplicateSystemName(string name, string address)
        {
            // An empty name from the server skips the check and leaves SystemName unchanged.
            if (string.IsNullOrEmpty(name)) { return; }
            if (ConfigurationModel.Sites.FirstOrDefault(sm =>
                    sm.ServerAlias.Equals(name) && !sm.ServerAddress.Equals(address) && !sm.ServerAddress.Equals(_originalServerAddress)) != null)
            {
                IsDuplicateNamesExist = true;
                DuplicateSystemNameInfoText = string.Format(PhoenixStrings.DuplicateSystemNameInfoText, name);
            }

            // Adopted even when a clash is found; the clash is only reported through the info
            // text.
            SystemName = name;
        }

        private bool CanExecuteTestSystemConnectionCommand()
        {
            return !string.IsNullOrEmpty(ServerAddress) && !TestConnectionInProgress;
        }

        private void ExecuteShowHiddenOptionsCommand()
        {
            ShowHiddenOptions = !ShowHiddenOptions;
        }

        private void ExecuteUseSSLChangedCommand()
        {
            // Replaces whatever port was entered with the default port for the new SSL setting.
            ServerPort = ServerUseSSL ? ConfigurationModel.SSL_PORT : ConfigurationModel.NON_SSL_PORT;
        }

        private bool CanExecuteAddCustomFieldCommand()
        {
            return CustomFields != null && CustomFields.Count < MAX_CUSTOM_COLUMNS;
        }

        private void ExecuteAddCustomFieldCommand()
        {
            var addCustomFieldViewModel = ViewModelLocator.LocateViewModel<AddCustomFieldWindowViewModel>();
            addCustomFieldViewModel.CurrentCustomFields = CustomFields;
            var dialogResult = _globalWindowManager.ShowAddCustomFieldWindow(addCustomFieldViewModel);
            // An explicit true adds the field and an explicit false skips it. A null result adds
            // the field only when a non-empty name was typed.
            if (dialogResult ?? !string.IsNullOrEmpty(addCustomFieldViewModel.NewCustomFieldName))
            {
                // The new field lives only in CustomFields until Save copies it into each site.
                CustomFields.Add(new CustomFieldModel {Name = addCustomFieldViewModel.NewCustomFieldName, IsFocused = true});
            }
        }

        private bool CanExecuteDeleteCustomFieldCommand(CustomFieldModel customField)
        {
            return CustomFields != null && CustomFields.Count > 0;
        }

        private void ExecuteDeleteCustomFieldCommand(CustomFieldModel customField)
        {
            var dialogResult = _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.DeleteCustomFieldDialogTitle,
                PhoenixStrings.DeleteCustomFieldDialogMessage, new DialogButtonCancel(PhoenixStrings.CancelButton),
                new DialogButtonDefault(PhoenixStrings.DeleteButtonText)));
            if (dialogResult == true)
            {
                // Deletion is deferred. A null Name marks the field so that
                // UpdateCustomFieldConfig can remove its values from every site by OriginalName,
                // then drop the entry.
                customField.Name = null;
                // CustomFields is raised by name because changing an item's Name does not change
                // the collection itself.
                NotifyPropertyChanged(nameof(CustomFields));
            }
        }

        private bool CanExecuteEditCustomFieldCommand(CustomFieldModel selectedCustomField)
        {
            return CustomFields != null && CustomFields.Count > 0;
        }

        private void ExecuteEditCustomFieldCommand(CustomFieldModel selectedCustomField)
        {
            var editCustomFieldViewModel = ViewModelLocator.LocateViewModel<AddCustomFieldWindowViewModel>();
            editCustomFieldViewModel.NewCustomFieldName = selectedCustomField.Name;
            editCustomFieldViewModel.SelectedFieldName = selectedCustomField.Name;
            editCustomFieldViewModel.CurrentCustomFields = CustomFields;
            var dialogResult = _globalWindowManager.ShowAddCustomFieldWindow(editCustomFieldViewModel);
            // A null dialog result still applies the edit when the new name differs, ignoring
            // case, from the field's OriginalName.
            if (dialogResult ??
                !string.Equals(editCustomFieldViewModel.NewCustomFieldName, selectedCustomField.OriginalName, StringComparison.OrdinalIgnoreCase))
            {
                // Only Name changes. OriginalName is left in place so that the save step can still
                // find the site values under the old name.
                selectedCustomField.Name = editCustomFieldViewModel.NewCustomFieldName;
                NotifyPropertyChanged(nameof(CustomFields));
            }
        }

        protected bool SaveCurrentConfiguration()
        {
            bool success = false;
            try
            {
                // Only UnauthorizedAccessException is caught here, and any other exception reaches
                // the caller. A false return and a caught exception both lead to the failure
                // dialog.
                success = LoginManager.SaveConfiguration(ConfigurationModel);

            }
            catch (UnauthorizedAccessException ex)
            {
                Log.DebugException(ex);
                success = false;
            }

            if (!success)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.SaveFailedDialogTitle,
                    PhoenixStrings.ConfigurationFileSaveFailedMessage, new DialogButtonCancel(PhoenixStrings.OkButton)));
            }
            return success;
        }

        public override void Cleanup()
        {

            PropertyChanged -= ConfigureSystemConnectionWindowViewModel_PropertyChanged;
            base.Cleanup();
        }

        private void InitializeCustomFields()
        {
            CustomFields.Clear();
            // Gathers each distinct field name across all sites with case-sensitive Distinct, so
            // "Room" and "room" become two entries.
            var customFieldsFromConfig = ConfigurationModel.Sites.SelectMany(site => site.CustomFields.Select(field => field.Name)).Distinct().ToList();
            foreach (var field in customFieldsFromConfig)
            {
                // Null or empty names found in the configuration are skipped, so they cannot be
                // mistaken for pending deletions.
                if (!string.IsNullOrEmpty(field))
                {
                    CustomFields.Add(new CustomFieldModel(field));
                }
            }
        }

        private void UpdateCustomFieldConfig()
        {
            // Every site gets every field change, which keeps the column set the same across all
            // sites.
            foreach (var site in ConfigurationModel.Sites)
            {
                foreach (var field in CustomFields)
                {
                    if (string.IsNullOrEmpty(field.Name))
                    {
                        // delete values for removed custom fields
                        site.CustomFields.RemoveAll(cf => cf.Name == field.OriginalName);
                    }
                    else
                    {
                        // update name or add values for new custom fields
                        var existing = site.CustomFields.FirstOrDefault(cf => cf.Name == field.OriginalName);
                        // Renames the first value in this site that is stored under the old name,
                        // so the site keeps its data under the new column name.
                        if (existing != null)
                        {
                            existing.Name = field.Name;
                        }
                        else
                        {
                            // Sites with no value under the field's OriginalName get a new entry,
                            // which is how newly added columns reach every site.
                            site.CustomFields.Add(new CustomFieldModel(field.Name));
                        }
                    }
                }
            }

            // Runs only after every site has been processed. If deletion markers were dropped
            // earlier, the sites visited later would keep values for the removed columns.
            CustomFields.RemoveAll(cf => string.IsNullOrEmpty(cf.Name));
        }
    }
}
