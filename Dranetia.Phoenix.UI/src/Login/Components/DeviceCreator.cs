/*
 * Registers the current workstation as a device with the Serenity system held by the security
 * manager, or removes that device. Before any change, UserCanPerformDeviceChange keeps showing a
 * shared-display login window until the security manager's SerSystem grants add-device permission
 * or the user cancels. After each accepted login it re-initializes the security manager through
 * LoginInitializer. CreateOrUpdateDevice then keeps, updates or deletes the device already stored
 * under the workstation id, removes UI and monitor devices at the same IP, and adds a new device
 * through AddDevice. DeleteDevice first logs in with the shared-mode credentials and swaps the
 * security manager's SerSystem before deleting, and failures are shown in confirmation dialogs.
 */
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Networking;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Login.Components
{
    public class DeviceCreator
    {
        /// <summary>
        /// Fixed model string given to each newly created device; an existing device that is only
        /// updated keeps its model.
        /// </summary>
        private const string OPS_CENTER_DEVICE_TYPE = "Shared Display - VxOpsCenter";

        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISecurityManager _securityManager;
        private readonly LoginInitializer _loginInitializer;

        private readonly IVersionInformationProvider _versionInfoProvider;

        private readonly IModalDialogService _modalDialogService;

        /// <summary>
        /// Id under which the device is looked up, deleted and created; it also becomes the new
        /// device's Id.
        /// </summary>
        private readonly string _workstationId;

        public DeviceCreator(
            string workstationId,
            IGlobalWindowManager windowManager,
            ISecurityManager securityManager,
            LoginInitializer loginInitializer,
            IVersionInformationProvider versionInfoProvider,
            IModalDialogService modalDialogService
            )
        {
            _workstationId = workstationId;
            _globalWindowManager = windowManager;
            _securityManager = securityManager;
            _loginInitializer = loginInitializer;
            _versionInfoProvider = versionInfoProvider;
            _modalDialogService = modalDialogService;
        }

        /// <summary>
        /// Returns true when a device of the requested type already exists, optionally refreshed,
        /// or a new one was added. Returns false when permission is denied, no IP is found or
        /// adding fails. updateDevice only matters when the stored device already has the requested
        /// type.
        /// </summary>
        public async Task<bool> CreateOrUpdateDevice(ConfigurationModel model, bool updateDevice, DeviceType deviceType)
        {
            bool userCanPerformDeviceChange = await UserCanPerformDeviceChange(model);
            if (!userCanPerformDeviceChange)
            {
                ShowFailedMessage(PhoenixStrings.WorkstationModeSharedDisplayUserLacksDeviceChangePermission, PhoenixStrings.WorkstationModeAddDeviceErrorTitle);
                return false;
            }

            var networkInformation = new NetworkInformation();
            // The IP is derived from the current site's server address; AddDevice's error path
            // repeats the same call, so both look up devices at one address.
            var ip = networkInformation.GetIP(model.CurrentSite.ServerAddress);

            // Without an IP nothing can be registered, so this returns false without showing a
            // message.
            if (string.IsNullOrEmpty(ip))
            {
                return false;
            }

            //Delete any device with same workstation id, if type changed.
            var devices = await _securityManager.SerSystem.GetDevicesAsync(_workstationId);

            if (devices.Any())
            {
                // Only the first device returned for the workstation id is examined; any others
                // are left as they are.
                var existingDevice = devices.FirstOrDefault();

                // Same type means nothing is deleted or added; with updateDevice false the device
                // is kept unchanged and true is still returned.
                if (existingDevice.DeviceType == deviceType)
                {
                    if (updateDevice)
                    {
                        existingDevice.Name = model.WorkstationName;
                        existingDevice.Ip = ip;
                        await existingDevice.SaveAsync();
                    }

                    return true;
                }
                else
                {
                    // A type change removes the old device, then execution falls through to the IP
                    // cleanup and the add below.
                    await existingDevice.DeleteAsync();
                }
            }

            //Check if device with same IP address and of another device type, delete if so
            var devicesToDelete = await _securityManager.SerSystem.GetUIAndMonitorDevicesAsync(ip, forceReload: true);

            // Every UI or monitor device reported for this IP is deleted before the add, so the
            // new device does not share its address with one of those.
            foreach (var device in devicesToDelete)
            {
                await device.DeleteAsync();
            }

            // Built from the configuration's workstation name, the constructor's workstation id,
            // the resolved IP and the version reported by the version provider.
            var newDevice = new SerNewDevice()
            {
                Name = model.WorkstationName,
                Id = _workstationId,
                DeviceType = deviceType,
                Model = OPS_CENTER_DEVICE_TYPE,
                Ip = ip,
                Version = _versionInfoProvider.GetVersion()
            };

            return await AddDevice(newDevice, model);
        }

        /// <summary>
        /// Gives no result to the caller: a failed login, missing permission or missing device all
        /// end quietly, and exceptions are only logged.
        /// </summary>
        public async Task DeleteDevice(ConfigurationModel model)
        {
            string sharedModeUsername = model.SharedModeUsername;
            string sharedModePassword = model.SharedModePassword;

            //Try to login using admin user, only to get device - we do not allow to change user
            try
            {
                // Logs in with the shared-mode credentials, in shared mode, only to obtain a
                // SerSystem; the security manager's user is not replaced here.
                var serenityClient = await _loginInitializer.LoginWithProvidedCredentials(sharedModeUsername, sharedModePassword, model.SharedModeUseSSO, model, true);
              
                if (serenityClient != null)
                {
                    // Replaces the security manager's system so the permission check and lookup
                    // below run under this login; a null client leaves the previous system in
                    // place.
                    _securityManager.SerSystem = await serenityClient.GetSystemAsync(true);
                }

                // If the shared-mode account lacks permission, this can prompt for other
                // credentials before giving up.
                var userCanPerformDeviceChange = await UserCanPerformDeviceChange(model);
                if (!userCanPerformDeviceChange)
                {
                    ShowFailedMessage(PhoenixStrings.WorkstationModeSharedDisplayUserLacksDeviceChangePermission, PhoenixStrings.WorkstationModeAddDeviceErrorTitle);
                    return;
                }

                if (_securityManager.SerSystem != null)
                {
                    var devices = await _securityManager.SerSystem.GetDevicesAsync(_workstationId);

                    var device = devices.FirstOrDefault();

                    if (device != null)
                    {
                        await device.DeleteAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Adds the device through the current SerSystem. A null or unsuccessful result shows the
        /// add-device error and yields false. A SerenityException with code InvalidInput looks up
        /// the first UI or monitor device at the same IP and, if one exists, asks whether to
        /// replace it; Yes deletes it and calls AddDevice again with the same arguments. Any other
        /// exception shows the add-device error.
        /// </summary>
        private async Task<bool> AddDevice(ISerNewDevice serNewDevice, ConfigurationModel model)
        {
            bool result = true;
            try
            {
                var deviceResult = await _securityManager.SerSystem.AddDevice(serNewDevice);

                // A null deviceResult counts as failure: null ?? false gives false, which the
                // negation turns into true.
                if (!(deviceResult?.IsSuccess ?? false))
                {
                    ShowFailedMessage(PhoenixStrings.WorkstationModeAddDeviceError, PhoenixStrings.WorkstationModeAddDeviceErrorTitle);
                    result = false;
                }
            }
            catch (SerenityException ex)
            {
                if (ex.Code == SerenityCode.InvalidInput)
                {
                    var ip = new NetworkInformation().GetIP(model.CurrentSite.ServerAddress);
                    var devicesToDelete = await _securityManager.SerSystem.GetUIAndMonitorDevicesAsync(ip, forceReload: true);

                    var deviceToDelete = devicesToDelete.FirstOrDefault();

                    if (deviceToDelete != null)
                    {
                        _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                            PhoenixStrings.SaveFailedDialogTitle,
                            PhoenixStrings.DeviceErrorText,
                            new[]
                            {
                                new DialogButtonModel(PhoenixStrings.YesButtonContent, new StrongActionRelayCommand(async _ =>
                                {
                                    await deviceToDelete.DeleteAsync();
                                    await AddDevice(serNewDevice, model);
                                    result= true;
                                }), null),
                                new DialogButtonModel(PhoenixStrings.NoButtonContent, new StrongActionRelayCommand(_ =>
                                {
                                    result= false;
                                }), null),
                            }));
                    }
                }

                // This path returns false from the current call, including when InvalidInput found
                // no device to delete.
                Log.DebugException(ex);
                result = false;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                ShowFailedMessage(PhoenixStrings.WorkstationModeAddDeviceError, PhoenixStrings.WorkstationModeAddDeviceErrorTitle);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns true at once when the security manager already holds a SerSystem with add-device
        /// permission. Otherwise each pass shows a modal shared-display login; confirming logs in
        /// through LoginInitializer, which replaces SerSystem, and the condition is checked again.
        /// Cancelling returns false, while a failed login just shows the window again.
        /// </summary>
        private async Task<bool> UserCanPerformDeviceChange(ConfigurationModel model)
        {
            while (_securityManager.SerSystem == null || !(await _securityManager.SerSystem.HasAddDevicePermission()))
            {
                var sharedDisplayLoginWindowViewModel = new SharedDisplayLoginWindowViewModel(_loginInitializer, model);
                var window = new SharedDisplayLoginWindow();

                // The prompt is owned by an open login window if there is one, otherwise by the
                // workstation configuration window.
                Window ownerWindow = _globalWindowManager.GetOpenedWindows<LoginWindow>().FirstOrDefault();
                if (ownerWindow == null)
                {
                    ownerWindow = App.Current.Windows.OfType<Prime.Configuration.ConfigureWorkstationWindow>().FirstOrDefault();
                }

                // A hidden owner is dropped, so the prompt opens without an owner.
                if (ownerWindow != null && !ownerWindow.IsVisible)
                {
                    ownerWindow = null;
                }

                window.Owner = ownerWindow;
                window.DataContext = sharedDisplayLoginWindowViewModel;
                // Topmost keeps the prompt above other windows even when it has no owner.
                window.Topmost = true;

                var result = _modalDialogService.ShowModalDialog(window);

                // ShowModalDialog returns a nullable bool; only an explicit true counts as
                // confirmation, while null or false ends the loop with false.
                if (result.HasValue && result.Value)
                {
                    var username = sharedDisplayLoginWindowViewModel.Username;

                    var password = sharedDisplayLoginWindowViewModel.Password;

                    var useSingleSignOn = sharedDisplayLoginWindowViewModel.UseSingleSignOn;

                    // The login's bool result is ignored; the while condition alone decides
                    // whether the new SerSystem is good enough.
                    await _loginInitializer.LoginAndInitializeSecurityManager(username, password, useSingleSignOn, model, true);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null message shows nothing; otherwise the dialog offers a single OK button.
        /// </summary>
        private void ShowFailedMessage(string errorMessage, string title)
        {
            if (errorMessage != null)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(title, errorMessage, new[]
                  {
                        new DialogButtonCancel(PhoenixStrings.OkButton, null)
                  }));
            }
        }
    }
}
