/*
 * Drives the login window: the constructor builds the list of selectable systems from the
 * configured V5 sites plus the special MSA and local entries, restores the last selected system
 * and single-sign-on choice, and may start an automatic login from saved settings. Changing
 * SelectedSystemConfig, MSASelectedSystemConfig or MSAShowSystemSelector starts a single-sign-on
 * info refresh without awaiting it, restores the per-system single-sign-on choice, and may open or
 * close the MSA system selector. ExecuteLoginCommand builds a LoginExecutor for the chosen system
 * and awaits it. It then either saves the login details through LoginToServerSucceeded or shows a
 * failure dialog, the MSA system selector or a change-password window. A new attempt cancels the
 * previous attempt's token, and LoginAttemptInProgress disables the command while an attempt runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Messages;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Phoenix.UI.Login.Types;
using Dranetia.Phoenix.UI.Login.Util;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings;
using Dranetia.Phoenix.UI.Login.Models;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Services.Registry;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Services.UserConfiguration;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Exceptions;

namespace Dranetia.Phoenix.UI.Login
{
	public class LoginWindowViewModel : CommonViewModelBase
	{
		#region Fields

		/// <summary>
		/// False until we've checked for AutoLogin credentials.
		/// </summary>
		private static bool AUTO_LOGIN_ATTEMPTED = false;

		private readonly IGlobalWindowManager _globalWindowManager;
		private readonly WindowsPerformanceSettingsManager _windowsPerformanceSettingsManager;
		private readonly IWorkstationDataRepository _workstationDataRepository;
		private readonly ITucsonConfig _tucsonConfig;
		private readonly IUserLoginService _userLoginService;
		/// <summary>
		/// The local and MSA entries are single instances that AddSpecialSystem places in
		/// AvailableSystemConfigs, so checks such as
		/// AvailableSystemConfigs.Contains(_msaSystemConfig) test for these exact objects.
		/// </summary>
		private readonly LocalSystemConfigurationModel _localSystemConfig = new();
		private readonly MSASystemConfigurationModel _msaSystemConfig = new();
		private readonly ISchedulerFactory _schedulerFactory;
		private readonly IDecoderFactory _decoderFactory;
		private readonly IDispatcher _dispatcher;
		private readonly ISingleSignOnService _singleSignOnService;
		private readonly IUserConfigService _userConfigService;
		private readonly IConfirmationDialogComponent _confirmationDialogComponent;
		private readonly IRegistryService _registryService;

		private string _username = string.Empty;
		private string _errorMessage;
		private string _productVersion;
		private bool _windowsPerformanceSettingsAreNotCorrect;
		private bool _showNtpNotConfiguredWarning;
		private SingleSignOnInfoModel _singleSignOnInfo = new();
		private bool _useSingleSignOn;
		private LoginExecutor _loginExecutor;
		private SystemConfigurationModel _selectedSystemConfig;
		private CancellationTokenSource _loginCancellationTokenSource;
		private bool _loginAttemptInProgress;
		private bool _msaShowSystemSelector;
		private string _msaSystemSelectorMessage;
		private bool _msaSystemSelectorShowWarningIcon;
		private SystemConfigurationModel _msaSelectedSystemConfig;
		/// <summary>
		/// Maps an upper-cased login name from GetLoginNameKey to the error message of its failed
		/// automatic MSA login; UpdateMSASystemSelector reads it to reopen the selector with that
		/// message when MSA is selected again under the same name.
		/// </summary>
		private readonly ConcurrentDictionary<string, string> _usersFailedMSALoginAttempt = new();
		private readonly bool _updatingSSOInfo;
		/// <summary>
		/// Holds, per system Id, the last UseSingleSignOn value chosen while that system was in
		/// focus; OnUseSingleSignOnChanged writes it and RestoreSystemLastSingleSignOn reads it
		/// back.
		/// </summary>
		private readonly ConcurrentDictionary<string, bool> _lastUseSingleSignOnBySystem = new();
		/// <summary>
		/// True only while OnUseSingleSignOnChanged runs, so RestoreSystemLastSingleSignOn does
		/// nothing during that time.
		/// </summary>
		private bool _suppressRestoreSystemLastSSO;
		private readonly WindowsUserConfigModel _windowsUserConfig;

		#endregion

		#region Constructor

		public LoginWindowViewModel(ILoginManager loginManager,
			IGlobalWindowManager globalWindowManager,
			IWorkstationDataRepository workstationDataRepository,
			WindowsPerformanceSettingsManager windowsPerformanceSettingsManager,
			ITucsonConfig tucsonConfig,
			IWindowsVersion windowsVersion,
			IUserLoginService userLoginService,
			ISchedulerFactory schedulerFactory,
			IVersionInformationProvider versionInfoProvider,
			IDecoderFactory decoderFactory,
			ISingleSignOnService singleSignOnService,
			IDispatcher dispatcher,
			IUserConfigService userConfigService,
			PreLoginCheck preLoginCheck,
			IConfirmationDialogComponent confirmationDialogComponent,
			IRegistryService registryService)
		{
			LoginManager = loginManager;
			_globalWindowManager = globalWindowManager;
			_productVersion = versionInfoProvider.GetVersion();
			_workstationDataRepository = workstationDataRepository;
			_windowsPerformanceSettingsManager = windowsPerformanceSettingsManager;
			_tucsonConfig = tucsonConfig;
			_userLoginService = userLoginService;
			_schedulerFactory = schedulerFactory;
			_decoderFactory = decoderFactory;
			_singleSignOnService = singleSignOnService;
			_dispatcher = dispatcher;
			_userConfigService = userConfigService;
			_confirmationDialogComponent = confirmationDialogComponent;
			_registryService = registryService;
			PreLoginCheck = preLoginCheck;

			if (!SuppressPerformanceWarning)
			{
				// Only run when evaluating Windows version for 7 or the decoder count is not zero.
				if (!windowsVersion.IsOSWindows8Plus || (_tucsonConfig.Decoders.Count != 0))
				{
					// Only check performance settings when needed.
					ShowWindowsPerformanceSettingsWarning = (!_windowsPerformanceSettingsManager.AreSettingsOptimal);

					if (ShowWindowsPerformanceSettingsWarning)
					{
						// The ErrorMessage setter calls UpdateErrorRelatedBindings, which leaves
						// the warning flag set only because this message equals the
						// performance-settings warning text.
						ErrorMessage = PhoenixStrings.WindowsPerformanceSettingsWarning;
					}
				}
			}

			// Commands exist before PreLoginCheck.Run and the property assignments below, since
			// setters such as LoginAttemptInProgress and MSASelectedSystemConfig call
			// LoginCommand.RaiseCanExecuteChanged.
			LoginCommand = new AsyncDelegateCommand<IHaveMaskedText>(ExecuteLoginCommand, CanExecuteLoginCommand);
			ExitCommand = new RelayCommand(ExecuteExitCommand);
			ApplyOptimalWindowsPerformanceSettingsCommand = new RelayCommand(ExecuteApplyOptimalWindowsPerformanceSettingsCommand);
			SuppressWindowsPerformanceWarningCommand = new RelayCommand(ExecuteSuppressWindowsPerformanceWarningCommand);
			WindowLoadedCommand = new RelayCommand(ExecuteWindowLoadedCommand);
			Messenger.Default.Register<ExpiredPasswordChangedMessage>(this, ReceiveExpiredPasswordChangedMessage);
			// The NTP warning shows only when enhanced decoders exist, the configuration does not
			// use the computer's default time source, and no NTP server is set.
			ShowNtpNotConfiguredWarning = _decoderFactory.HasEnhancedDecoders && !LoginManager.ConfigurationModel.NtpUseComputerDefault && string.IsNullOrEmpty(LoginManager.ConfigurationModel.NtpServer);

			// Initialize login check after creating commands.
			PreLoginCheck.Run(this.LoginManager.ConfigurationModel);

			// The login view model sets configuration related property.
			// It must inform the service of those changes.
			_singleSignOnService.SetPreLoginCheck(PreLoginCheck);

			_windowsUserConfig = _userConfigService.GetWindowsUserConfig();
			// Keys from GetQuickLookupKey ignore address casing and include the port, so a saved
			// auto-connect entry for "srv1" on port 443 and a site at "SRV1" on 443 both give
			// "SRV1:443".
			var autoConnectSystemsQuickLookup = _windowsUserConfig.AutoConnectSystems.Select(acs => GetQuickLookupKey(acs.ServerAddress, acs.ServerPort)).ToHashSet();
			// Only V5 sites become entries; each is wrapped in a new SystemConfigurationModel
			// whose ConnectAutomatically flag comes from the per-Windows-user auto-connect list. A
			// null configuration or site list gives an empty list.
			VxSystemConfigs = LoginManager.ConfigurationModel?.Sites?
				.Where(sc => sc.ConfigurationType == SystemConfigurationType.V5)
				.Select(sc =>
				{
					var data = new SystemConfigurationModel(sc);

					data.ConnectAutomatically = autoConnectSystemsQuickLookup.Contains(GetQuickLookupKey(data.ServerAddress, data.ServerPort));
					return data;
				}).ToList() ?? new List<SystemConfigurationModel>();
			AvailableSystemConfigs = new List<SystemConfigurationModel>();

			if (LoginManager.ConfigurationModel?.Sites?.Any() == true)
				AvailableSystemConfigs.AddRange(VxSystemConfigs);

			// The resulting order is the MSA entry first when available, then the V5 sites, then
			// the local entry last, e.g. [MSA, siteA, siteB, Local].
			if (PreLoginCheck.IsMSAAvailable)
				AddSpecialSystem(_msaSystemConfig, 0);

			AddSpecialSystem(_localSystemConfig, -1);

			// SelectedSystemConfig is still null here, so if this assignment changes the value,
			// OnUseSingleSignOnChanged finds no system and stores nothing per system.
			if (!PreLoginCheck.IsSSOAvailable)
				UseSingleSignOn = false;
			else
				UseSingleSignOn = Settings.Default.LoginWindowUseSingleSignOn;

			// Selection comes before the subtitle and TryAutoLogin, so an automatic login uses the
			// restored system and the selection has already started its SSO refresh.
			InitializeSelectedSystemConfig();
			UpdateMSASystemConfigSubTitle();
			TryAutoLogin();
		}

		/// <summary>
		/// The saved last system is matched by address and port when it has an address. Without an
		/// address, the MSA entry is restored only if the saved type is MSA and that entry is in
		/// the list. Otherwise the first non-MSA entry is used: the first V5 site or, with none,
		/// the local entry.
		/// </summary>
		private void InitializeSelectedSystemConfig()
		{
			SystemConfigurationModel selectedSystem = null;

			// Restore the last system used in the login window.
			if (_windowsUserConfig.LoginWindowLastSystem != null)
			{
				if (_windowsUserConfig.LoginWindowLastSystem.ServerAddress.HasValue())
				{
					selectedSystem = AvailableSystemConfigs.FirstOrDefault(sc =>
						sc.Matches(_windowsUserConfig.LoginWindowLastSystem.ServerAddress, _windowsUserConfig.LoginWindowLastSystem.ServerPort));
				}
				else if (_windowsUserConfig.LoginWindowLastSystem.ConfigurationType == SystemConfigurationType.MSA && AvailableSystemConfigs.Contains(_msaSystemConfig))
				{
					selectedSystem = _msaSystemConfig;
				}
			}

			selectedSystem ??= AvailableSystemConfigs.FirstOrDefault(sc => sc.ConfigurationType != SystemConfigurationType.MSA);

			SelectedSystemConfig = selectedSystem;
		}

		private string GetQuickLookupKey(string address, int port)
		{
			// A null address becomes empty, so (null, 80) gives ":80".
			return $"{(address ?? string.Empty).ToUpperInvariant()}:{port}";
		}

		/// <summary>
		/// Removes every entry whose runtime type equals that of system before adding it, so a
		/// repeated call replaces the special entry instead of duplicating it. A negative index
		/// appends and a non-negative one inserts at that position.
		/// </summary>
		private void AddSpecialSystem(SystemConfigurationModel system, int index = -1)
		{
			var existing = AvailableSystemConfigs.Where(s => s.GetType() == system.GetType()).ToList();
			foreach (var s in existing)
			{
				AvailableSystemConfigs.Remove(s);
			}

			if (index >= 0)
				AvailableSystemConfigs.Insert(index, system);
			else
				AvailableSystemConfigs.Add(system);
		}

		/// <summary>
		/// Setters start this through RunAsync without awaiting it, so several calls can overlap
		/// and whichever finishes last sets SingleSignOnInfo. A null answer becomes an empty model,
		/// and when the model reports SSO unavailable while the checkbox is on, the checkbox is
		/// cleared.
		/// </summary>
		private async Task UpdateSingleSignOnInfo()
		{
			if (!PreLoginCheck.IsSSOAvailable)
				return; // The single sign on service doesn't work.
			if (SelectedSystemConfig == null)
				return;

			SingleSignOnInfoModel ssoInfo = null;

			// V7.x.x.x
			if (SelectedSystemConfig.ConfigurationType == SystemConfigurationType.MSA)
			{
				if (MSAShowSystemSelector)
				{
					// With the selector open but no system chosen, ssoInfo stays null and becomes
					// an empty model below.
					if (MSASelectedSystemConfig != null)
						ssoInfo = await _singleSignOnService.GetSingleSignOnInfo(SelectedSystemConfig, new List<SystemConfigurationModel> { MSASelectedSystemConfig });
				}
				else
				{
					// Always update SSO with connect automatically systems
					ssoInfo = await _singleSignOnService.GetSingleSignOnInfo(SelectedSystemConfig, GetConnectAutomaticallySystems().ToList());
				}
			}
			else
			{
				// V5.x.x is the only codebase we hit this code path
				ssoInfo = await _singleSignOnService.GetSingleSignOnInfo(SelectedSystemConfig, null);
			}

			ssoInfo ??= new SingleSignOnInfoModel();

			SingleSignOnInfo = ssoInfo;

			if (!ssoInfo.IsSSOAvailable && UseSingleSignOn)
			{
				UseSingleSignOn = false;
			}
		}

		/// <summary>
		/// The flag is static, so it is shared by every instance for the life of the process. It is
		/// set only once a login has been started with both a saved username and password; a saved
		/// username alone just fills Username and leaves later calls free to try again.
		/// </summary>
		public void TryAutoLogin()
		{
			// Only attempt auto login once every launch.
			if (AUTO_LOGIN_ATTEMPTED)
			{
				return;
			}

			// If there's a logged in user, we don't need to login.
			if (LoginManager.CurrentUser != null)
			{
				return;
			}

			// Application saved credentials in settings file
			if (Settings.Default.Username.HasValue())
			{
				// they must have been saved
				Username = Settings.Default.Username;
				if (Settings.Default.Password.HasValue())
				{
					IHaveMaskedText passwordProvider = new SimpleMaskedText(Settings.Default.Password);
					ExecuteLoginCommand(passwordProvider).RunAsync();
					AUTO_LOGIN_ATTEMPTED = true;
				}
			}
		}

		/// <summary>
		/// Username is taken from the message only when it is empty, so a name already typed is
		/// kept; the login then runs with the new password from the message.
		/// </summary>
		private void ReceiveExpiredPasswordChangedMessage(ExpiredPasswordChangedMessage message)
		{
			// Save username/password for auto login if they are blank
			if (string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(message.UserName))
			{
				Username = message.UserName;
			}
			// Auto Login
			ExecuteLoginCommand(message.NewPassword).RunAsync();
		}

		/// <summary>
		/// Login is refused while an attempt runs, or while MSA is selected with the selector open
		/// and no system chosen in it. With a username and password present it is allowed. If
		/// either is missing, it is allowed when SSO is on, and otherwise only in MSA
		/// no-credentials mode. For example, an empty password with SSO off and a V5 site selected
		/// returns false.
		/// </summary>
		private bool CanExecuteLoginCommand(IHaveMaskedText passwordProvider)
		{
			// If already attempting to login, don't allow a subsequent login attempt.
			if (LoginAttemptInProgress)
				return false;

			// Short circuit when MSA connect automatically systems are selected. This fixes the race condition with the UpdateSingleSignOnInfo function below.
			if (IsMSASelected && MSAShowSystemSelector && MSASelectedSystemConfig == null)
				return false;

			// If we are retrieving SSO data, don't allow the user to press connect
			if (_updatingSSOInfo)
				return false;

			// If we have a username + password, or we are using SSO, allow login attempt.
			if (!Username.HasValue() || !passwordProvider.MaskedText.HasValue())
			{
				if (!UseSingleSignOn)
				{
					return IsMsaNoCredentialsModeEnabled;
				}

				return true;
			}

			return true;
		}

		public async Task ExecuteLoginCommand(IHaveMaskedText passwordProvider)
		{
			ErrorMessage = string.Empty;

			// The selection is captured first, so changing SelectedSystemConfig during the awaited
			// run does not affect this attempt.
			var selectedSystem = SelectedSystemConfig;

			// Cancel login attempt already in progress.
			_loginCancellationTokenSource?.Cancel();
			// The previous token is cancelled before a new source replaces it, so an older attempt
			// still running sees cancellation.
			_loginCancellationTokenSource = new CancellationTokenSource();

			// Stays empty for non-MSA systems and in no-credentials mode. For MSA it holds either
			// the one system picked in the selector, which is the backup path after a failed
			// automatic login, or every connect-automatically system.
			var systemConfigsToCheck = new List<SystemConfigurationModel>();
			var msaBackupMethod = false;

			if (IsMSASelected)
			{
				if (IsMsaNoCredentialsModeEnabled)
				{
					Log.Debug($"MSA W/Out login Mode is selected");
				}
				// When the system selector is open then an automatic login has already failed.
				// Do backup login method: the user selected an MSA system.
				else if (MSAShowSystemSelector && MSASelectedSystemConfig != null)
				{
					systemConfigsToCheck.Add(MSASelectedSystemConfig);
					msaBackupMethod = true;
				}
				// First time using Connect - do automatic login.
				else
					systemConfigsToCheck.AddRange(GetConnectAutomaticallySystems());
			}

			// Taken before the attempt so a failure is recorded under the name used for this
			// attempt.
			var loginNameKey = GetLoginNameKey();
			var loginExecutor = new LoginExecutor(LoginManager, _userLoginService, _singleSignOnService, PreLoginCheck, selectedSystem, GetLoginName(), UseSingleSignOn, _loginCancellationTokenSource.Token, systemConfigsToCheck);
			_loginExecutor = loginExecutor;

			LoginAttemptInProgress = true;
			try
			{
				// Kick off the login process
				var result = await loginExecutor.Run(passwordProvider.MaskedText);

				if (result.Success)
				{
					// CurrentSite must be set before LoginToServerSucceeded, which writes the V5
					// user name and password into CurrentSite.
					LoginManager.ConfigurationModel.CurrentSite = result.SystemConfiguration;

					var systemsChanged = false;

					// Save the auto connect system login information if the user had to type in a username/password.
					if (result.LoginType == LoginType.MultiSystem && msaBackupMethod && !MSASelectedSystemConfig.ConnectAutomatically)
					{
						// A successful login to a system picked by hand in the selector marks it
						// as connect-automatically. systemsChanged then makes
						// LoginToServerSucceeded save the auto-connect list.
						MSASelectedSystemConfig.ConnectAutomatically = true;
						systemsChanged = true;
					}

					// Always save login information.
					await LoginToServerSucceeded(result, (UseSingleSignOn) ? string.Empty : passwordProvider.MaskedText, systemsChanged);
				}
				else
				{
					// User cancelled login attempt. No login failure screen should be shown.
					if (result.UserCanceled)
						return;

					// On the backup path the result's own message is skipped, so the text falls
					// back to the licence, exception or generic message.
					var errorMessage = GetLoginFailedMessage(result, !msaBackupMethod);

					if (result.LoginType == LoginType.MultiSystem)
					{
						// Login attempt to the MSA after a Windows login failure. Show the system selector.
						if (msaBackupMethod)
						{
							// Don't add the error message to the MSA server description.
							result.ErrorMessage = null;
							ShowLoginFailedMessage(errorMessage);
						}
						else
						{
							// A failed automatic MSA login opens the selector with a warning and
							// records the message under the login name key. Selecting MSA again
							// with the same name later reopens the selector with it.
							SetMSAShowSystemSelector(true, errorMessage, showWarningIcon: true);
							_usersFailedMSALoginAttempt.AddOrUpdate(loginNameKey, errorMessage);
						}
					}
					else
					{
						// Check password has expired when login failed from LS
						if (!HandleExpiredPassword(result))
						{
							ShowLoginFailedMessage(errorMessage);
						}
					}
				}
			}
			finally
			{
				// Runs on every outcome, including the early return for a cancelled attempt: the
				// password is cleared, focus returns to the password box, and the command is
				// re-enabled.
				passwordProvider.Clear();
				passwordProvider.SetFocus();
				LoginAttemptInProgress = false;
			}
		}

		private void ExecuteSuppressWindowsPerformanceWarningCommand()
		{
			ShowWindowsPerformanceSettingsWarning = false;
			ErrorMessage = string.Empty;
		}

		private void ExecuteApplyOptimalWindowsPerformanceSettingsCommand()
		{
			// The warning is hidden and its message cleared after the settings are applied.
			_windowsPerformanceSettingsManager.SetOptimalSettings();
			ShowWindowsPerformanceSettingsWarning = false;
			ErrorMessage = string.Empty;
		}

		private void ExecuteWindowLoadedCommand()
		{
			ShowMSALoginChangesMessageIfNecessary();
		}

		private bool HandleExpiredPassword(LoginAttemptResult result)
		{
			// Only a SerenityException flagged as password-expired, whose error allows a change,
			// opens the change-password window. Returning true tells the caller not to show the
			// failure dialog as well.
			if (result.Exception is SerenityException { IsPasswordExpired: true } serenityException &&
				serenityException.SerenityError.CanChangePassword)
			{
				var windowModel = new ChangePasswordWindowViewModel(_schedulerFactory, serenityException.SerenityError,
					result.System?.Username, result.System?.Name);
				_globalWindowManager.ShowChangePasswordWindow(windowModel);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Priority is the result's own message when allowed, then the licence-required text for an
		/// unlicensed system, then the Serenity exception's description, and finally the generic
		/// communication error.
		/// </summary>
		private string GetLoginFailedMessage(LoginAttemptResult result, bool useErrorMessageIfPossible = true)
		{
			if (result.ErrorMessage.HasValue() && useErrorMessageIfPossible)
				return result.ErrorMessage;

			if (result.SerSystem is { IsLicensed: false })
				return PhoenixStrings.SerenityLicenseRequiredErrorMessage;

			var serenityException = result.Exception as SerenityException;
			if (serenityException != null)
			{
				Log.Debug($"Login failed, SerenityCode: {serenityException.Code}");
				Log.DebugException(serenityException);
			}

			return serenityException?.GetDescription()
				   ?? PhoenixStrings.HttpCommunicationErrorMessage;
		}

		private void ShowLoginFailedMessage(string errorMessage)
		{
			_globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.LoginFailedTitle, errorMessage,
				new DialogButtonCancel(PhoenixStrings.OkButton)));
		}

		public async Task LoginToServerSucceeded(LoginAttemptResult result, string passwordText = null, bool persistAutoConnectSystems = false)
		{
			try
			{
				// Returning here still runs the finally block, so the login service is told of the
				// success, but the login window settings are not saved.
				if (result.SystemConfiguration.ConfigurationType == SystemConfigurationType.Local)
				{
					// Nothing to save for the local system.
					return;
				}

				if (result.SystemConfiguration.ConfigurationType == SystemConfigurationType.V5)
				{
					LoginManager.ConfigurationModel.CurrentSite.UserName = result.LoginName;
					LoginManager.ConfigurationModel.CurrentSite.UserPassword = passwordText;
				}
				else if (result.SystemConfiguration.ConfigurationType == SystemConfigurationType.MSA)
				{
					// For MSA, every configured site gets the SSO flag. Outside no-credentials
					// mode, each site also gets the login name and password, and
					// ConnectAutomatically is copied from the view-model entry with the same Id.
					// ToDictionary throws if two entries share an Id.
					var quickLookup = VxSystemConfigs.ToDictionary(sc => sc.Id);
					LoginManager.ConfigurationModel.Sites.ForEach(s =>
					{
						if (!IsMsaNoCredentialsModeEnabled)
						{
							s.UserName = result.LoginName;
							s.UserPassword = passwordText;
							if (quickLookup.ContainsKey(s.Id))
							{
								s.ConnectAutomatically = quickLookup[s.Id].ConnectAutomatically;
							}
						}
						s.UseSingleSignOn = result.UseSingleSignOn;
					});
					if (persistAutoConnectSystems)
						_userConfigService.SaveAutoConnectSystems(LoginManager.ConfigurationModel);
				}

				// Save last login values for convenience
				_userConfigService.SaveLoginWindowSettings(UseSingleSignOn, SelectedSystemConfig);
			}
			catch (UnauthorizedAccessException ex)
			{
				Log.DebugException(ex);
				_globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.SaveFailedDialogTitle,
					PhoenixStrings.ConfigurationFileSaveFailedMessage,
					new DialogButtonCancel(PhoenixStrings.OkButton)));
			}
			finally
			{
				ErrorMessage = string.Empty;
				// Runs whether saving succeeded, failed or was skipped, and only after the error
				// message is cleared.
				await _userLoginService.LoginToServerSucceeded(result);
			}
		}

		private void ExecuteExitCommand()
		{
			// Cancel ongoing login attempt.
			_loginCancellationTokenSource?.Cancel();

			// Close the application.
			_globalWindowManager.ShutdownApplication();
		}

		#endregion

		#region V7

		/// <summary>
		/// The length limit is a data-annotation attribute; the setter itself does not enforce it.
		/// </summary>
		[StringLength(64)]
		public string Username
		{
			get => _username;
			set => Set(ref _username, value);
		}

		public SystemConfigurationModel SelectedSystemConfig
		{
			get => _selectedSystemConfig;
			set
			{
				// Set returns true only on an actual change, so choosing the same system again
				// does not refresh SSO info or the selector.
				if (Set(ref _selectedSystemConfig, value))
					OnSelectedSystemConfigChanged();
			}
		}

		public IList<SystemConfigurationModel> AvailableSystemConfigs { get; }

		public IList<SystemConfigurationModel> VxSystemConfigs { get; }

		public string ErrorMessage
		{
			get => _errorMessage;
			set
			{
				if (_errorMessage == value)
					return;

				_errorMessage = value;
				// Runs before the change notification, so the performance warning flag is already
				// updated when the view reacts to the new message.
				UpdateErrorRelatedBindings();
				NotifyPropertyChanged(nameof(ErrorMessage));
			}
		}

		public bool ShowWindowsPerformanceSettingsWarning
		{
			get => _windowsPerformanceSettingsAreNotCorrect;
			set => Set(ref _windowsPerformanceSettingsAreNotCorrect, value);
		}

		public bool ShowNtpNotConfiguredWarning
		{
			get => _showNtpNotConfiguredWarning;
			set => Set(ref _showNtpNotConfiguredWarning, value);
		}

		public bool SuppressPerformanceWarning
		{
			// Backed by workstation data rather than a field; a change is saved to the repository
			// at once. The constructor reads it to skip the performance check.
			get => _workstationDataRepository.WorkstationData.SuppressPerformanceWarning;
			set
			{
				if (_workstationDataRepository.WorkstationData.SuppressPerformanceWarning == value)
					return;

				_workstationDataRepository.WorkstationData.SuppressPerformanceWarning = value;
				NotifyPropertyChanged(nameof(SuppressPerformanceWarning));
				_workstationDataRepository.Save();
			}
		}

		public SingleSignOnInfoModel SingleSignOnInfo
		{
			get => _singleSignOnInfo;
			set => Set(ref _singleSignOnInfo, value);
		}

		public bool UseSingleSignOn
		{
			get => _useSingleSignOn;
			set
			{
				if (Set(ref _useSingleSignOn, value))
					OnUseSingleSignOnChanged();
			}
		}

		public string MSASystemSelectorMessage
		{
			get => _msaSystemSelectorMessage;
			set => Set(ref _msaSystemSelectorMessage, value);
		}

		public bool MSASystemSelectorShowWarningIcon
		{
			get => _msaSystemSelectorShowWarningIcon;
			set => Set(ref _msaSystemSelectorShowWarningIcon, value);
		}

		public SystemConfigurationModel MSASelectedSystemConfig
		{
			get => _msaSelectedSystemConfig;
			set
			{
				// Starts an SSO refresh, restores the per-system SSO choice and re-evaluates the
				// login command, since CanExecuteLoginCommand depends on this value. The restore
				// runs right after the refresh starts, so it checks whatever SingleSignOnInfo
				// holds at that moment.
				if (Set(ref _msaSelectedSystemConfig, value))
				{
					UpdateSingleSignOnInfo().RunAsync();
					RestoreSystemLastSingleSignOn();
					LoginCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public bool MSAShowSystemSelector
		{
			get => _msaShowSystemSelector;
			set
			{
				// Same follow-up steps as MSASelectedSystemConfig, because both the SSO query and
				// the per-system SSO choice depend on whether the selector is open.
				if (Set(ref _msaShowSystemSelector, value))
				{
					UpdateSingleSignOnInfo().RunAsync();
					RestoreSystemLastSingleSignOn();
					LoginCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public bool LoginAttemptInProgress
		{
			get => _loginAttemptInProgress;
			private set
			{
				// Re-evaluates the login command so the view disables it during an attempt and
				// enables it afterwards.
				if (Set(ref _loginAttemptInProgress, value))
					LoginCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// False when nothing is selected.
		/// </summary>
		private bool IsMSASelected => SelectedSystemConfig?.ConfigurationType == SystemConfigurationType.MSA;

		/// <summary>
		/// True when MSA with No Login Mode is enabled and MSA is selected.
		/// </summary>
		private bool IsMsaNoCredentialsModeEnabled => LoginManager.ConfigurationModel.MsaNoCredentialsMode && IsMSASelected;

		#endregion

		#region Login Checks

		public PreLoginCheck PreLoginCheck { get; }

		#endregion

		#region Commands

		public IAsyncCommand LoginCommand { get; private set; }
		public RelayCommand ExitCommand { get; private set; }
		public RelayCommand ApplyOptimalWindowsPerformanceSettingsCommand { get; private set; }
		public RelayCommand SuppressWindowsPerformanceWarningCommand { get; private set; }
		public RelayCommand SelectSingleSignOnForLoginCommand { get; private set; }
		public ICommand WindowLoadedCommand { get; }
		#endregion

		#region Windows Login Flow

		public ILoginManager LoginManager { get; }

		private void UpdateErrorRelatedBindings()
		{
			// Turn this off if any error is set
			if (!ErrorMessage.Equals(PhoenixStrings.WindowsPerformanceSettingsWarning))
				ShowWindowsPerformanceSettingsWarning = false;

		}

		public string ProductVersion
		{
			get => _productVersion;
			set => Set(ref _productVersion, value);
		}

		private void OnUseSingleSignOnChanged()
		{
			_suppressRestoreSystemLastSSO = true;
			try
			{
				// Keep track of last use single sign on between selected systems
				var systemConfig = MSAShowSystemSelector ? MSASelectedSystemConfig : SelectedSystemConfig;
				if (systemConfig is not null)
					_lastUseSingleSignOnBySystem.AddOrUpdate(systemConfig.Id, UseSingleSignOn);
			}
			finally
			{
				_suppressRestoreSystemLastSSO = false;
			}
		}

		/// <summary>
		/// """Use Windows Credentials to connect to X sites""
		/// </summary>
		public void UpdateMSASystemConfigSubTitle()
		{
			// Groups connect-automatically systems by alias ignoring case, keeping the order in
			// which each alias first appears. An alias shared by several systems lists each with
			// its address, e.g. two "Main" systems at hostA and hostB plus "East" give "Main
			// (hostA), Main (hostB), East".
			var systemTitles = string.Join(", ",
				GetConnectAutomaticallySystems().GroupBy(s => s.ServerAlias.ToLower()).Select(s =>
						string.Join(", ", s.Count() > 1 ?
							s.Select(ds => ds.ServerAlias + " (" + ds.ServerAddress + ")")
							: s.Select(ds => ds.ServerAlias)
						)
				));

			if (systemTitles.IsNullOrEmpty())
				systemTitles = PhoenixStrings.MSANoPreviouslyConnectedSystems;

			_msaSystemConfig.CustomSubTitle = systemTitles;
		}

		private void OnSelectedSystemConfigChanged()
		{
			// Load sso info
			UpdateSingleSignOnInfo().RunAsync();

			UpdateMSASystemSelector();

			// Restore last use single sign on with this system
			RestoreSystemLastSingleSignOn();
		}

		private void RestoreSystemLastSingleSignOn()
		{
			// Does nothing while the current SSO info says SSO is unavailable, or when no value
			// was stored for the system, so UseSingleSignOn keeps its current value.
			if (_suppressRestoreSystemLastSSO)
				return;

			if (_singleSignOnInfo.IsSSOAvailable)
			{
				var systemConfig = MSAShowSystemSelector ? MSASelectedSystemConfig : SelectedSystemConfig;
				if (systemConfig is not null && _lastUseSingleSignOnBySystem.TryGetValue(systemConfig.Id, out var useSingleSignOn))
				{
					UseSingleSignOn = useSingleSignOn;
				}
			}
		}

		private void UpdateMSASystemSelector()
		{
			if (SelectedSystemConfig == null)
				return;

			var loginNameKey = GetLoginNameKey();

			// For MSA, the selector opens with a notice when no system connects automatically, or
			// with the stored error and warning icon when this login name's automatic login failed
			// before. In every other case, including non-MSA systems, it closes.
			if (SelectedSystemConfig.ConfigurationType == SystemConfigurationType.MSA)
			{
				if (!GetConnectAutomaticallySystems().Any())
				{
					SetMSAShowSystemSelector(true, PhoenixStrings.MSALoginNoPreviousSystemText);
					return;
				}
				else if (_usersFailedMSALoginAttempt.ContainsKey(loginNameKey))
				{
					if (!_usersFailedMSALoginAttempt.TryGetValue(loginNameKey, out var message))
					{
						message = PhoenixStrings.MSALoginFailedText;
					}

					SetMSAShowSystemSelector(true, message, showWarningIcon: true);
					return;
				}
			}
			SetMSAShowSystemSelector(false);
		}

		/// <summary>
		/// When MSA is selected show the system selector.
		/// </summary>
		private void SetMSAShowSystemSelector(bool show, string msg = null, bool showWarningIcon = false)
		{
			MSAShowSystemSelector = show;
			MSASystemSelectorMessage = msg;
			MSASystemSelectorShowWarningIcon = showWarningIcon;

			// Opening the selector picks the first V5 system when none is chosen or the chosen one
			// is not a V5 entry. With no V5 sites this stays null, which keeps the login command
			// disabled.
			if (show && (MSASelectedSystemConfig == null || !VxSystemConfigs.Contains(MSASelectedSystemConfig)))
				MSASelectedSystemConfig = VxSystemConfigs.FirstOrDefault();
		}

		private IEnumerable<SystemConfigurationModel> GetConnectAutomaticallySystems()
		{
			// Evaluated lazily, so each enumeration reflects the ConnectAutomatically flags at
			// that moment.
			return AvailableSystemConfigs.Where(sc => sc.ConnectAutomatically);
		}

		/// <summary>
		/// Username which should be used for login in all login scenarios on this viewmodel.
		/// If SSO is in use then the return will be the windows registry username. A bug in
		/// logic means the windows login also needs to be passed to the host via the username
		/// if the user has checked regular/non-domain windows login.
		/// Verbosely named so that callers of this method are forced to understand it.
		/// </summary>
		private string GetLoginName()
		{
			// With SSO available and chosen, the Windows user name from the pre-login check
			// replaces the typed name, and a null result becomes empty.
			return (PreLoginCheck.IsSSOAvailable && UseSingleSignOn ? PreLoginCheck.WindowsUserName : Username) ?? string.Empty;
		}

		private string GetLoginNameKey()
		{
			// Upper-cased so failure records match whatever casing was typed; "user1" and "User1"
			// both give "USER1".
			return GetLoginName()?.ToUpper() ?? string.Empty;
		}

		private void ShowMSALoginChangesMessageIfNecessary()
		{
			if (!Settings.Default.ShowMSAUpgradeMessage)
				return;

			// Check the version the application was upgraded from.
			var upgradeFromVersion = _registryService.GetOpsCenterUpgradeFromVersion();
			// Without a recorded upgrade-from version nothing is shown.
			if (upgradeFromVersion is null || upgradeFromVersion.Value.Major > 3 || upgradeFromVersion.Value.Minor >= 5)
				return;

			// Show message.
			_dispatcher.InvokeAsync(() =>
			{
				// Runs through the dispatcher. The setting is cleared and saved only after
				// ShowConfirmationDialog returns, so the message is not shown again on later
				// launches.
				_confirmationDialogComponent.ShowConfirmationDialog(new ConfirmationDialogViewModel(
					PhoenixStrings.UpgradeMSALoginChangesTitle,
					PhoenixStrings.UpgradeMSALoginChangesMessage)
				{ DialogWidth = 525 },
					this);

				Settings.Default.ShowMSAUpgradeMessage = false;
				Settings.Default.Save();
			}, System.Windows.Threading.DispatcherPriority.Normal);
		}

		#endregion
	}
}
