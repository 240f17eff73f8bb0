/*
 * Reconciles this workstation's record on the Serenity server with the local configuration after
 * login. It finds or creates the device registered under the workstation id, keeps the device's
 * IP, version and name current, and matches the server's monitor objects to the locally configured
 * monitor numbers. Run stores the resolved device IP in _deviceIp, which the later steps read, and
 * then hands off to CheckSerenityDevice, which either syncs an existing device or creates a new
 * one. When the signed-in user lacks add-device permission, a second login window can supply
 * credentials for a system that has it. Failures are logged and reported through error dialogs
 * rather than rethrown.
 */
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Networking;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Login.Components;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using ISecurityManager = Dranetia.Phoenix.Shared.Util.ISecurityManager;
using Dranetia.Phoenix.Common.Services.ModalDialog;

namespace Dranetia.Phoenix.UI.Login.PostLoginChecks
{
    /// <summary>
    /// A post-login check whose server work all starts from Run; its state is per instance, and
    /// _deviceIp is overwritten on every Run.
    /// </summary>
    public class DeviceAndMonitorSetup : ISystemCheck
    {
        private readonly ICustomUiComponent _customUiComponent;
        private readonly INetworkInformation _networkInformation;
        private readonly ILoginManager _loginManager;
        private readonly ISecurityManager _securityManager;
        private readonly IVersionInformationProvider _versionInfoProvider;
        private readonly IMonitorConfigRepository _monitorConfigRepository;
        private readonly IMessenger _messenger;
        private readonly IModalDialogService _modalDialogService;

        /// <summary>
        /// Written as the Model of every device this class creates.
        /// </summary>
        private const string _opsCenterDeviceType = "VxOpsCenter";
        /// <summary>
        /// Set by Run from the server address and read by the IP sync, the cleanup of old devices,
        /// device creation and the IP-conflict handler, so those steps assume Run has already
        /// happened.
        /// </summary>
        private string _deviceIp;

        public DeviceAndMonitorSetup(ICustomUiComponent customUiComponent, INetworkInformation networkInformation,
            ILoginManager loginManager, ISecurityManager securityManager, IVersionInformationProvider versionInfoProvider,
            IMonitorConfigRepository repo, IMessenger messenger, IModalDialogService modalDialogService)
        {
            _customUiComponent = customUiComponent;
            _networkInformation = networkInformation;
            _loginManager = loginManager;
            _securityManager = securityManager;
            _versionInfoProvider = versionInfoProvider;
            _monitorConfigRepository = repo;
            _messenger = messenger;
            _modalDialogService = modalDialogService;
        }

        /// <summary>
        /// Returns a completed task without touching the server for the LOCAL_ADMIN and MSA_MODE
        /// system ids. Otherwise it returns the task of the full device check, so awaiting it also
        /// waits for any modal dialog the check opens.
        /// </summary>
        public Task Run(ISerSystem serSystem, string serverAddress)
        {
            if (serSystem.ID == "LOCAL_ADMIN" || serSystem.ID == "MSA_MODE")
            {
                // Cannot make a post login creation like this in a LOCAL_ADMIN mode
                // or when using MSA
                return Task.CompletedTask;
            }

            // Resolved once before the check, so every later step compares against and writes the
            // same address.
            _deviceIp = _networkInformation.GetIP(serverAddress);
            var id = _loginManager.ConfigurationModel.WorkstationId;
            return CheckSerenityDevice(serSystem, id);
        }

        /// <summary>
        /// Takes the first device registered for the workstation id and discards it if it belongs
        /// to the wrong mode or to another system. It then either syncs the survivor or creates a
        /// replacement, and finally asks monitor views to refresh. For example, a Monitor device
        /// found while the workstation is in Standard mode is deleted and recreated as a Uiclient
        /// by CreateDevice.
        /// </summary>
        private async Task CheckSerenityDevice(ISerSystem serSystem, string workstationId)
        {
            var devices = await serSystem.GetDevicesAsync(workstationId);
            ISerDevice device = null;
            // Read up front but only consulted when no usable device remains.
            bool? doesUserHaveAddDevicePermission = await serSystem.HasAddDevicePermission();

            if (devices.Any())
            {
                // Only the first device is considered; any others under the same id are left alone
                // at this point.
                device = devices.First();
            }

            // Make sure this device is for our current mode
            // it doesnt match, get rid of the wrong one and well make one
            if (device != null &&
                ((device.DeviceType == DeviceType.Monitor && _loginManager.ConfigurationModel.WorkstationMode == Phoenix.DataTypes.Enum.WorkstationModeOption.Standard) ||
                 (device.DeviceType == DeviceType.Uiclient && _loginManager.ConfigurationModel.WorkstationMode == Phoenix.DataTypes.Enum.WorkstationModeOption.SharedDisplayMode)))
            {
                // Standard mode expects a Uiclient and shared display mode a Monitor, matching the
                // types CreateDevice assigns. A device of the opposite type is removed, and the
                // else branch below recreates it.
                await device.DeleteAsync();
                device = null;
            }

            // This device is not a child of this system (an old device from another system was used) 
            if (device != null && !serSystem.ID.Equals(device.SystemId))
            {
                // The same treatment applies to a device whose SystemId is not this system's ID.
                await device.DeleteAsync();
                device = null;
            }

            // Within this region, we want to keep this device in sync with the device we are logged into
            // and the monitors we are running
            try
            {
                if (device != null)
                {
                    // Tag the correct server information and version on this device
                    await EnsureDeviceIPAndNameMatchesCurrentIP(device);

                    // Ensure this device has the correct monitors
                    await EnsureMonitorAreOk(device, serSystem);
                }
                else
                {
                    var overrideSystem = serSystem;

                    // Without permission the user is offered a second login, and the system it
                    // returns, if any, replaces the current one for device creation.
                    if (!doesUserHaveAddDevicePermission.Value)
                    {
                        overrideSystem = await ShowDeviceChangePermissionDialog(_loginManager.ConfigurationModel);

                        if (overrideSystem == null)
                        {
                            Log.Debug("Do not have permission to add Device");

                            // When the second login is cancelled or grants no permission, the
                            // error dialog appears only for single-site configurations; with
                            // multiple sites the failure is only logged.
                            if (!_loginManager.ConfigurationModel.UseMultipleSites)
                            {
                                ShowErrorDialog(PhoenixStrings.UserClientAdminUnknownRenameTitle, PhoenixStrings.UserClientAdminUnknownRenameText);
                            }
                        }
                    }

                    if (overrideSystem != null)
                    {
                        // There is no device (either because this is our first time logging in 
                        // or the name collides with a existing one) => create one.
                        await HandleCreatingDeviceAndMonitor(overrideSystem, workstationId);
                    }
                }

                // Sent on every path that gets here without an exception, including when no device
                // could be created.
                _messenger.Send(new MonitorRefreshMessage());
            }
            catch (SerenityException ex)
            {
                if (ex.Code == SerenityCode.Unauthorized)
                {
                    // If changing this name is not allowed, just inform the user for whatever reason
                    ShowErrorDialog(
                        PhoenixStrings.UserClientAdminUnauthorizedRenameTitle,
                        PhoenixStrings.UserClientAdminUnauthorizedRenameText);
                }
                else if (ex.Code == SerenityCode.DeviceIpAddressConflict)
                {
                    // An IP conflict means another UI or monitor device already holds this
                    // workstation's IP. The first one found is deleted and the whole check runs
                    // again from the start; if none is found, nothing is shown.
                    var lingeringDevice = (await serSystem.GetUIAndMonitorDevicesAsync(_deviceIp, true)).FirstOrDefault();
                    if (lingeringDevice != null)
                    {
                        // This case is a bit weird. We were able to pull the device info but FALSELY
                        // said no device was running on this workstation (The wrong DEVICE Type).
                        // In this case, just delete it and try again.
                        await lingeringDevice.DeleteAsync();

                        // The rerun re-reads the devices and the permission, so it sees the server
                        // state after the deletion.
                        await CheckSerenityDevice(serSystem, workstationId);
                    }
                }
                else
                {
                    LogAndDisplayUnknownError(ex);
                }
            }
            catch (NonUniqueSerPropertyException ex)
            {
                LogAndDisplayDuplicateNumberError(ex);
            }
            catch (Exception ex)
            {
                LogAndDisplayUnknownError(ex);
            }
        }

        /// <summary>
        /// Shows the shared display login window modally and on top. When the user confirms, it
        /// logs in with the entered credentials and returns that system only if the system grants
        /// add-device permission. It returns null when the window closes without a true result, or
        /// when the login fails or lacks permission.
        /// </summary>
        private async Task<ISerSystem> ShowDeviceChangePermissionDialog(ConfigurationModel model)
        {
            // Get any of these because they will be injected to the login window
            var factory = CommonViewModelLocator.Resolve<ISerClientFactory>();
            var windowManager = CommonViewModelLocator.Resolve<IGlobalWindowManager>();
            var schedulerFactory = CommonViewModelLocator.Resolve<ISchedulerFactory>();
            var loginInitializer = CommonViewModelLocator.Resolve<LoginInitializer>();

            var vm = new SharedDisplayLoginWindowViewModel(loginInitializer, model);
            var window = new SharedDisplayLoginWindow
            {
                DataContext = vm,
                Topmost = true
            };

            var result = _modalDialogService.ShowModalDialog(window);

            if (result.HasValue && result.Value)
            {
                // Returns the system selected or single site system
                var username = vm.Username;
                var password = vm.Password;

                // The password is passed even for single sign-on;
                // GetSystemWithDeviceChangePermission drops it in that case.
                return await GetSystemWithDeviceChangePermission(username, password, vm.UseSingleSignOn, model, true);
            }

            return null;
        }

        /// <summary>
        /// Logs in through LoginInitializer with the given credentials and returns the resulting
        /// system only when it has add-device permission; every other outcome returns null.
        /// </summary>
        private async Task<ISerSystem> GetSystemWithDeviceChangePermission(string username, string password,
            bool useSSO, ConfigurationModel model, bool sharedMode)
        {
            var factory = CommonViewModelLocator.Resolve<ISerClientFactory>();
            var windowManager = CommonViewModelLocator.Resolve<IGlobalWindowManager>();
            var schedulerFactory = CommonViewModelLocator.Resolve<ISchedulerFactory>();
            var loginInitializer = CommonViewModelLocator.Resolve<LoginInitializer>();

            try
            {
                // For single sign-on no password is sent.
                var client = await loginInitializer.LoginWithProvidedCredentials(username, (useSSO) ? null : password,
                    useSSO, model, sharedMode);
                var system = await client.GetSystemAsync(true);

                if (await system.HasAddDevicePermission())
                {
                    return system;
                }
            }
            catch (Exception ex)
            {
                if (ex is SerenityException ex1)
                {
                    Log.DebugException(ex1);

                    // A forbidden response demanding a password replacement opens the
                    // change-password window. If the user sets a new password, the login is
                    // retried with it, recursing once per replacement demand. Other exceptions,
                    // including ones that are not Serenity exceptions, fall through to null.
                    if (ex1.HttpCode == System.Net.HttpStatusCode.Forbidden && ex1.Code == SerenityCode.ReplacePassword)
                    {
                        var dialogVm = new ChangePasswordWindowViewModel(schedulerFactory, ex1.SerenityError, username,
                            model.CurrentSite.ServerAddress, sharedMode: true);
                        windowManager.ShowChangePasswordWindow(dialogVm);
                        if (!string.IsNullOrEmpty(dialogVm.NewPassword))
                        {
                            return await GetSystemWithDeviceChangePermission(username, (useSSO) ? null : dialogVm.NewPassword, useSSO, model, sharedMode);
                        }
                    }
                }
            }
            // Reached when the login succeeds without permission, when it throws anything other
            // than a handled password replacement, or when the user leaves the new password empty.
            return null;
        }

        /// <summary>
        /// Clears every UI and monitor device registered at this workstation's IP, creates a fresh
        /// device, then looks it up again by workstation id to build its monitors. A failure at
        /// either step shows the same add-device error.
        /// </summary>
        private async Task HandleCreatingDeviceAndMonitor(ISerSystem serSystem, string workstationId)
        {
            // We need to remove the old device, lest we end up with multiple devices on the same workstation

            var devices = await serSystem.GetUIAndMonitorDevicesAsync(_deviceIp, true);
            // Each delete is awaited in turn, so creation starts only after all of them are done.
            foreach (var oldDevice in devices)
            {
                await oldDevice.DeleteAsync();
            }

            if (!await CreateDevice(serSystem, workstationId))
            {
                // Failed to create the device
                ShowErrorDialog(PhoenixStrings.WorkstationModeAddDeviceErrorTitle, PhoenixStrings.WorkstationModeAddDeviceError);
            }
            else
            {
                // The AddDevice response is not used here; the new device is read back from the
                // server by workstation id.
                var device = (await serSystem.GetDevicesAsync(workstationId)).FirstOrDefault();

                if (device != null)
                {
                    await EnsureMonitorAreOk(device, serSystem);
                }
                else
                {
                    // This should be safe, but there is nothing we can do if this fails.
                    // Just alert the user
                    ShowErrorDialog(
                        PhoenixStrings.WorkstationModeAddDeviceErrorTitle,
                        PhoenixStrings.WorkstationModeAddDeviceError);
                }
            }
        }

        /// <summary>
        /// Brings the device's server-side monitors in line with the local monitor configs that
        /// have a number. Matched monitors receive the device name, any new number and the current
        /// layout. Unmatched server monitors are deleted, and configs without a server monitor get
        /// one created.
        /// </summary>
        private async Task EnsureMonitorAreOk(ISerDevice device, ISerSystem serSystem)
        {
            var monitors = await device.GetMonitorsAsync(null, true);
            var newMonitorsToCheck = _monitorConfigRepository.MonitorConfigCollection
                .Where(mc => mc.MonitorNumber.HasValue).ToList();
            var layoutMap = GetLayoutForMonitors(newMonitorsToCheck);
            var noSerMonitorFound = new List<MonitorConfig>();

            foreach (var newMonitor in newMonitorsToCheck)
            {
                if (!newMonitor.MonitorNumber.HasValue)
                {
                    continue; // Note: this should never happen since we filtered above
                }
                // A config renumbered locally still carries its old number in
                // OriginalMonitorNumber, and the server monitor is looked up under that old
                // number. Example: a config with MonitorNumber 5 and OriginalMonitorNumber 2
                // matches server monitor 2, which is then renumbered to 5.
                int searchMonitorNumber = (newMonitor.OriginalMonitorNumber.HasValue)
                    ? newMonitor.OriginalMonitorNumber.Value
                    : newMonitor.MonitorNumber.Value;

                var serMonitor = monitors.Where(sm =>
                    sm.Number == searchMonitorNumber).FirstOrDefault();
                if (serMonitor != null)
                {
                    // Removing the match leaves only server monitors without a config in the list,
                    // and the loop after this one deletes them. This requires the returned
                    // collection to support Remove.
                    monitors.Remove(serMonitor);

                    bool updateSerMonitor = false;
                    if (!device.Name.Equals(serMonitor.Name))
                    {
                        serMonitor.Name = device.Name;
                        updateSerMonitor = true;
                    }

                    // Renumbering runs only when the two numbers differ, and clearing
                    // OriginalMonitorNumber afterwards makes later runs search by the new number.
                    if (newMonitor.OriginalMonitorNumber.HasValue
                        && newMonitor.MonitorNumber.Value != newMonitor.OriginalMonitorNumber.Value)
                    {
                        serMonitor.Number = newMonitor.MonitorNumber;
                        updateSerMonitor = true;
                        newMonitor.OriginalMonitorNumber = null;    // handle this state only once
                    }

                    // A monitor whose tab view was not found has no layout entry and keeps its
                    // server layout.
                    if (layoutMap.ContainsKey(newMonitor.MonitorNumber.Value))
                    {
                        var layout = layoutMap[newMonitor.MonitorNumber.Value];
                        if (serMonitor.Layout != layout)
                        {
                            serMonitor.Layout = layout;
                            updateSerMonitor = true;
                        }
                    }

                    // SaveAsync is called only when the name, number or layout actually changed.
                    if (updateSerMonitor)
                    {
                        await serMonitor.SaveAsync();
                    }
                }
                else
                {
                    noSerMonitorFound.Add(newMonitor);
                }
            }

            // Anything left has been removed from the monitor config file
            foreach (var monitor in monitors)
            {
                // Leftovers are deleted before any new monitor is created, which frees a number
                // held by an unmatched server monitor. Example: server monitor 3 stays unmatched
                // because the config now numbered 3 searched under its original number 7, so 3 is
                // deleted here and then created again below.
                await monitor.DeleteAsync();
            }

            // Anything in this state has been added to the monitor config file and needs a SER object
            foreach (var monitorConfig in noSerMonitorFound)
            {
                // Safety check...
                if (monitorConfig.MonitorNumber.HasValue)
                {
                    // Defaults to a single-cell layout when no tab view supplied one.
                    var layout = CellLayout.Single;
                    if (layoutMap.ContainsKey(monitorConfig.MonitorNumber.Value))
                    {
                        layout = layoutMap[monitorConfig.MonitorNumber.Value];
                    }
                    // create a SerMonitor for this new monitor, add one
                    await CreateMonitorForNormalMode(_loginManager.ConfigurationModel, serSystem, monitorConfig.MonitorNumber.Value, layout);
                }
            }
        }

        /// <summary>
        /// Maps each monitor number to the cell layout its local tab currently shows. Monitors
        /// without a tab view are skipped, so the map can hold fewer entries than the input.
        /// </summary>
        private IDictionary<int, CellLayout> GetLayoutForMonitors(IList<MonitorConfig> monitorConfigsWithNumbers)
        {
            var resultDictionary = new Dictionary<int, CellLayout>();
            var localMonitorService = CommonViewModelLocator.Resolve<ILocalMonitorService>();
            foreach (var monitorConfig in monitorConfigsWithNumbers)
            {
                if (monitorConfig.MonitorNumber.HasValue)
                {
                    var tabVmBase = localMonitorService.GetTabViewModelForMonitorNumber(monitorConfig.MonitorNumber);
                    if (tabVmBase != null)
                    {
                        CellLayout currentCellLayout = tabVmBase.GetCellLayout();
                        // Add throws on a repeated key, so the input is expected to hold each
                        // monitor number once.
                        resultDictionary.Add(monitorConfig.MonitorNumber.Value, currentCellLayout);
                    }
                }
            }
            return resultDictionary;
        }

        /// <summary>
        /// Copies the resolved IP, the running version and, if configured, the workstation name
        /// onto the device; when no name is configured, it adopts the device's name into the local
        /// configuration instead. It returns true only when something changed and the save
        /// succeeded. When nothing changed, SaveAsync is not called and the result is false.
        /// </summary>
        private async Task<bool> EnsureDeviceIPAndNameMatchesCurrentIP(ISerDevice device)
        {
            var shouldUpdateDevice = false;

            // Current Serenity server should always be configured and shouldn't need retesting
            if (!device.Ip.Equals(_deviceIp))
            {
                device.Ip = _deviceIp;
                shouldUpdateDevice = true;
            }

            // Note: this is not set anywhere else, we're implicitly also syncing Phoenix's version with this Device
            if (string.IsNullOrEmpty(device.Version) || !device.Version.Equals(_versionInfoProvider.GetVersion()))
            {
                // An empty or missing version also counts as a mismatch.
                device.Version = _versionInfoProvider.GetVersion();
                shouldUpdateDevice = true;
            }

            // Because WorkstationName is a new property, it may not be set on opsCenter, so we want to do a 
            // sync operations from Serenity to opsCenter if that is the case.  Otherwise, it is used as 
            // the truth in Serenity and used to set name on a device and its monitors
            if (!string.IsNullOrEmpty(_loginManager.ConfigurationModel.WorkstationName))
            {
                if (device.DeviceType == DeviceType.Uiclient || device.DeviceType == DeviceType.Monitor)
                {
                    // Tag the correct name information on this device
                    CheckAndSetName(device, _loginManager.ConfigurationModel.WorkstationName, ref shouldUpdateDevice);
                }
            }
            else
            {
                // Save the name for future use
                if (!string.IsNullOrEmpty(device.Name))
                {
                    // The configuration is saved at once, so later logins take the other branch
                    // and push this name to the device.
                    _loginManager.ConfigurationModel.WorkstationName = device.Name;
                    _loginManager.SaveConfiguration(_loginManager.ConfigurationModel);
                }
            }

            return shouldUpdateDevice && (await device.SaveAsync()).IsSuccess;  // save device only if something changed
        }

        /// <summary>
        /// Only ever sets the flag to true, so changes the caller has already recorded are kept.
        /// The comparison is case-sensitive.
        /// </summary>
        private void CheckAndSetName(ISerDevice device, string nameToCheck, ref bool shouldUpdateDevice)
        {
            if (!nameToCheck.Equals(device.Name))
            {
                device.Name = nameToCheck;
                shouldUpdateDevice = true;
            }
        }

        /// <summary>
        /// Registers a new device under the workstation id with the configured name, the resolved
        /// IP and the running version. Standard mode gets a Uiclient and every other mode a
        /// Monitor.
        /// </summary>
        private async Task<bool> CreateDevice(ISerSystem serSystem, string workstationId)
        {
            ISerNewDevice newService = new SerNewDevice();
            newService.Name = _loginManager.ConfigurationModel.WorkstationName;
            newService.Id = workstationId;
            newService.DeviceType = (_loginManager.ConfigurationModel.WorkstationMode ==
                                     Phoenix.DataTypes.Enum.WorkstationModeOption.Standard) ?
                DeviceType.Uiclient : DeviceType.Monitor;
            newService.Model = _opsCenterDeviceType;
            newService.Ip = _deviceIp;
            newService.Version = _versionInfoProvider.GetVersion();

            ISerResponse<ISerDevice> result = await serSystem.AddDevice(newService);
            // A null response counts as failure.
            return result?.IsSuccess ?? false;
        }

        /// <summary>
        /// Creates one server monitor for the workstation through the security manager's
        /// repository, named after the workstation. The catch only sees a duplicate-number error
        /// thrown while the call starts. One that surfaces when the returned task is awaited
        /// reaches the awaiting caller instead, which for EnsureMonitorAreOk is the handler in
        /// CheckSerenityDevice.
        /// </summary>
        public Task<bool> CreateMonitorForNormalMode(ConfigurationModel model, ISerSystem serSystem, int monitorNumber, CellLayout layout = CellLayout.Single)
        {
            try
            {
                // The as cast yields null when the system does not implement ISerSystemInternal.
                return _securityManager.Repository.Monitors.CreateMonitor(serSystem as ISerSystemInternal, model.WorkstationId, monitorNumber, model.WorkstationName, layout);
            }
            catch (NonUniqueSerPropertyException ex)
            {
                LogAndDisplayDuplicateNumberError(ex);
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Used for failures with fixed text; the exception paths use the two helpers below, which
        /// also log.
        /// </summary>
        private void ShowErrorDialog(string title, string text)
        {
            _customUiComponent.ShowErrorDialog(new ErrorDialogViewModel(title, text, null, 300));
        }

        /// <summary>
        /// Logs at info level and shows the generic unknown-error text.
        /// </summary>
        private void LogAndDisplayUnknownError(Exception ex)
        {
            Log.InfoException(ex);
            var errorDialogVm = new ErrorDialogViewModel(
                PhoenixStrings.UserClientAdminUnknownRenameTitle,
                PhoenixStrings.UserClientAdminUnknownRenameText,
                null,
                300);
            _customUiComponent.ShowErrorDialog(errorDialogVm);
        }

        /// <summary>
        /// Logs at info level and tells the user that a monitor number is already taken.
        /// </summary>
        private void LogAndDisplayDuplicateNumberError(NonUniqueSerPropertyException ex)
        {
            Log.InfoException(ex);
            var errorDialogVm = new ErrorDialogViewModel(
                PhoenixStrings.DuplicateMonitorNumberTitle,
                PhoenixStrings.DuplicateMonitorNumberText,
                null,
                300);
            _customUiComponent.ShowErrorDialog(errorDialogVm);
        }
    }
}
