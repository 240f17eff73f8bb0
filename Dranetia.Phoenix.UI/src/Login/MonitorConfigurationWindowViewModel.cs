/*
 * Backs the monitor configuration window, where each MonitorConfig in the inherited collection is
 * paired with a decoder, given an optional monitor number and then saved. The constructor wires
 * every config's PropertyChanged event to config_PropertyChanged, which re-checks duplicate
 * decoder ids, auto-connects Container configs and feeds monitor number edits through a 400 ms
 * throttle into CheckForUniqueMonitorNumbers. The connect, reboot and restore commands drive each
 * config's ConnectionState through the decoder factory and save the repository when a connection
 * is added or removed. Finish validates, reconciles VNC ports, saves and closes. Closing compares
 * the configs against _originalMonitorConfigs by TopLeft to decide whether to push changed monitor
 * numbers to the system and whether a logout is needed.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Messages;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login.PostLoginChecks;
using Dranetia.Phoenix.UI.Login.Services;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.ServiceModel;
using System.Threading.Tasks;
using Communication.Services;

namespace Dranetia.Phoenix.UI.Login
{
	/// <summary>
	/// Handle interaction between MonitorConfigurationWindow and MonitorConfigurationViewModel
	/// </summary>
	public class MonitorConfigurationWindowViewModel : MonitorConfigurationViewModel
	{
		/// <summary>
		/// Quiet period for the monitor number stream: edits at 0, 200 and 500 ms produce one
		/// uniqueness check at about 900 ms, using the last value.
		/// </summary>
		private static readonly TimeSpan MONITOR_NUMBER_CHANGED_DELAY = TimeSpan.FromMilliseconds(400);

		private readonly IGlobalWindowManager _windowMgr;
		private readonly IMonitorConfigRepository _repo;
		private readonly IDecoderFactory _decoderFactory;
		private readonly IServiceClientFactory<IMaintenanceService> _maintenanceServiceFactory;
		private readonly IMessenger _messenger;
		private readonly IWorkspaceManager _workspaceManager;
		private readonly ISecurityManager _securityManager;
		private readonly IConfigurationFileService _configFileService;
		private readonly IDispatcher _dispatcher;
		/// <summary>
		/// Receives each edited monitor number from config_PropertyChanged; the constructor's
		/// throttled subscription consumes it.
		/// </summary>
		private readonly ISubject<int?> _monitorNumberChangedSubject;
		private readonly PropertyObserver<MonitorConfigurationWindowViewModel> _thisObserver;
		/// <summary>
		/// Created on first read of SoftwareInstalledHelper; the public setter lets a different
		/// helper be supplied before that.
		/// </summary>
		private ISoftwareInstalledHelper _softwareInstalledHelper;
		/// <summary>
		/// Set by edits to MonitorNumber or AcceptAllIncomingVideo and cleared by every Save, so
		/// Cancel is only offered for unsaved edits.
		/// </summary>
		private bool _cancelEnabled;
		private bool _isSaving;
		/// <summary>
		/// Last selection that passed validation; ExecuteSelectionChangedCommand restores it when a
		/// move away is rejected.
		/// </summary>
		private MonitorConfig _oldSelectedConfig;
		private readonly string MirageDriverDisplayName = "DemoForge Mirage Driver for TightVNC 2.0";

		public MonitorConfigurationWindowViewModel(
			IGlobalWindowManager windowMgr,
			IMonitorConfigRepository repo,
			IDecoderFactory factory,
			IServiceClientFactory<IMaintenanceService> maintenanceServiceFactory,
			IMessenger messenger,
			IWorkspaceManager workspaceManager,
			ISecurityManager securityManager,
			IConfigurationFileService configFileService,
			IDispatcher dispatcher)
			: base(repo)
		{
			_windowMgr = windowMgr;
			_repo = repo;
			_messenger = messenger;
			_workspaceManager = workspaceManager;
			_securityManager = securityManager;
			_configFileService = configFileService;
			_dispatcher = dispatcher;
			// Finish and Cancel have CanExecute checks that depend on state changed elsewhere;
			// IsSaving and the throttled check call FinishCommand.RaiseCanExecuteChanged so the
			// button re-queries.
			FinishCommand = new RelayCommand(ExecuteFinishCommand, CanExecuteFinishCommand);
			SelectionChangedCommand = new RelayCommand(ExecuteSelectionChangedCommand);
			CancelCommand = new RelayCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
			ConnectCommand = new AsyncDelegateCommand<MonitorConfig>(ExecuteConnectCommand, CanExecuteConnectCommand);
			RebootCommand = new RelayCommand<MonitorConfig>(ExecuteRebootCommand, CanExecuteRebootCommand);
			RestoreDefaultsCommand = new RelayCommand<MonitorConfig>(ExecuteRestoreDefaultsCommand, CanExecuteRestoreDefaultsCommand);

			_decoderFactory = factory;
			_maintenanceServiceFactory = maintenanceServiceFactory;

			// subscribe to our own selected config property changes and do some things
			_thisObserver = new PropertyObserver<MonitorConfigurationWindowViewModel>(this)
				.RegisterHandler(vm => vm.SelectedConfig, (MonitorConfigurationWindowViewModel vm) =>
				{
					// SelectedConfig decides AcceptAllIncomingVideoEnabled, so the binding is
					// refreshed on every selection change.
					NotifyPropertyChanged("AcceptAllIncomingVideoEnabled");
				});
			// Each config's connection state feeds the aggregate properties, and its field edits
			// are routed to config_PropertyChanged.
			foreach (var cfg in MonitorConfigs)
			{
				cfg.ConnectionStateChanged += (s, e) =>
				{
					NotifyPropertyChanged("AllMonitorsConnected");
					NotifyPropertyChanged("AtLeastOneDecoderConnectedAndMirageDriverNotInstalled");
				};
				cfg.PropertyChanged += config_PropertyChanged;
				// Decoders the factory already holds start as Connected instead of their loaded
				// state.
				if (factory.IsDecoderConnected(cfg.MonitorId))
				{
					cfg.ConnectionState = ConnectionState.Connected;
				}
			}

			var c = MonitorConfigs.FirstOrDefault();
			if (c != null)
			{
				// The DecoderId branch of config_PropertyChanged rechecks every config, so one
				// simulated event marks all duplicate decoder ids at load.
				config_PropertyChanged(c, new PropertyChangedEventArgs("DecoderId"));
			}
			// Both start on the first config, so the first selection change has a baseline to
			// validate against; both are null when there are no configs.
			SelectedConfig = c;
			OldSelectedConfig = SelectedConfig;

			// monitor number throttle processing
			_monitorNumberChangedSubject = new Subject<int?>();
			// Throttled values are handled on the thread pool; failures are only logged, and
			// FinishCommand is re-queried in every case.
			_monitorNumberChangedSubject
				.Throttle(MONITOR_NUMBER_CHANGED_DELAY)
				.ObserveOn(ThreadPoolScheduler.Instance)
				.Subscribe(async monitorNumber =>
				{
					try
					{
						await CheckForUniqueMonitorNumbers();
					}
					catch (Exception ex)
					{
						Log.DebugException(ex);
					}
					// The subscription runs off the UI thread, so the CanExecute refresh is
					// marshalled through the dispatcher.
					_dispatcher.Dispatch(() =>
					{
						FinishCommand.RaiseCanExecuteChanged();
					});
				});
		}

		public RelayCommand FinishCommand { get; private set; }

		public RelayCommand SelectionChangedCommand { get; private set; }

		public RelayCommand CancelCommand { get; private set; }

		public AsyncDelegateCommand<MonitorConfig> ConnectCommand { get; private set; }

		public RelayCommand<MonitorConfig> RebootCommand { get; private set; }

		public RelayCommand<MonitorConfig> RestoreDefaultsCommand { get; private set; }

		/// <summary>
		/// For Network configs this acts as a toggle: a Connected config is disconnected and saved,
		/// any other is connected and saved. Other connection options are always removed and
		/// re-added.
		/// </summary>
		public async Task ExecuteConnectCommand(MonitorConfig config)
		{
			// NOTE: We need to reconcile our configuration first off for cases where
			// the user might have just launched an app that registers an original VNC
			// port that we've never saved off (because we didn't know the app was running)
			ReconcileVncConfiguration();

			if (config.ConnectionOption == ConnectionOption.Network)
			{
				// Captured before the state becomes Connecting, since that overwrites the value
				// that decides the branch.
				bool reboot = config.ConnectionState == ConnectionState.Connected;
				config.ConnectionState = ConnectionState.Connecting;
				NotifyPropertyChanged("IsAnyConnecting");
				if (reboot)
				{
					await _decoderFactory.RemoveDecoder(config, true);
					config.ConnectionState = ConnectionState.Disconnected;
					Save();
				}
				else
				{
					try
					{
						// check that tighvnc service is running before connecting to decoder
						if (!await CheckTightVncServiceRunning())
						{
							var errorDialogViewModel = new ErrorDialogViewModel(PhoenixStrings.TightVncNotEnabledErrorTitle, PhoenixStrings.TightVncNotEnabledErrorMessage, PhoenixStrings.TightVncNotEnabledErrorMessageHint, 500);
							_windowMgr.ShowErrorDialog(errorDialogViewModel);
							// Thrown so the catch below marks the config as Error and records this
							// exception for display.
							throw new InvalidOperationException("Cannot connect to a decoder if Tight VNC service is not running.");
						}
						await _decoderFactory.AddDecoder(config);
						Save();
						// Connected is set only after AddDecoder and Save return; an exception
						// before it leaves the config in Error.
						config.ConnectionState = ConnectionState.Connected;
						_workspaceManager.ResetWindowsPerformanceWarning();
						DecoderConnectedSuccessMessage =
							string.Format(PhoenixStrings.DecoderConnectedSuccessfully, config.DecoderId);
					}
					catch (Exception ex)
					{
						config.ConnectionState = ConnectionState.Error;
						config.ConnectionException = ex;
						Log.DebugException(ex);
					}
					finally
					{
						// Sent on success and on failure alike.
						_messenger.Send(new SystemUpdatesFinishedMessage());
					}
				}
			}
			else
			{
				// No catch here: a failing RemoveDecoder or AddDecoder propagates to the caller
				// with the state left as it was.
				await _decoderFactory.RemoveDecoder(config, true);
				await _decoderFactory.AddDecoder(config);
				config.ConnectionState = ConnectionState.Connected;
			}

			NotifyPropertyChanged("IsAnyConnecting");
			NotifyPropertyChanged("SelectedConfig");
		}

		public bool CanExecuteConnectCommand(MonitorConfig config)
		{
			// A null parameter, such as no bound item, disables the command.
			if (config == null)
			{
				return false;
			}

			if (config.ConnectionOption == ConnectionOption.Network)
			{
				// For Network configs the command is off when the config has errors, or when it is
				// not connected and shares its decoder id; a connected duplicate can still be
				// toggled off.
				return (config.ConnectionState != ConnectionState.Connected && config.HasNonUniqueId || config.HasErrors) != true;
			}

			return config.ConnectionState != ConnectionState.Connected;
		}

		public bool CanExecuteCancelCommand()
		{
			return _cancelEnabled;
		}

		public async void ExecuteCancelCommand()
		{
			// Originals are matched to current configs by TopLeft; an original with no match is
			// skipped.
			foreach (MonitorConfig originalMonitorConfig in _originalMonitorConfigs)
			{
				var mc = MonitorConfigs.FirstOrDefault(c => originalMonitorConfig.TopLeft == c.TopLeft);
				if (mc == null)
				{
					continue;
				}
				// Detached first so restoring the values does not re-enable Cancel, queue another
				// uniqueness check or rewrite AcceptAllIncomingVideo.
				mc.PropertyChanged -= config_PropertyChanged;
				mc.MonitorNumber = originalMonitorConfig.MonitorNumber;
				mc.AcceptAllIncomingVideo = originalMonitorConfig.AcceptAllIncomingVideo;
			}

			await CloseMonitorConfiguration();
		}

		public bool CanExecuteFinishCommand()
		{
			// Synchronous flags only; the system-wide number check runs in ExecuteFinishCommand
			// and the throttled subscription.
			return !MonitorConfigs.Any(mc => mc.HasNonUniqueId || mc.HasErrors) && !IsSaving;
		}

		public async void ExecuteFinishCommand()
		{
			// Disables Finish through CanExecuteFinishCommand until the finally block, so a second
			// click cannot start a parallel run.
			IsSaving = true;

			try
			{
				var validated = await CheckForUniqueMonitorNumbers();

				if (!validated)
				{
					// Leaves the duplicate flags set for the view to show; the finally block still
					// clears IsSaving.
					return;
				}

				ReconcileVncConfiguration();

				Save();

				// if all monitors connected, don't show confirmation dialog
				if (AllMonitorsConnected)
				{
					// With every monitor connected there is nothing to warn about, so the window
					// closes at once.
					await CloseMonitorConfiguration();
				}
				else
				{
					// Confirming runs ExitConfiguration; the cancel button leaves the window open
					// with the configuration already saved.
					_windowMgr.ShowConfirmationDialog(
						new ConfirmationDialogViewModel(
							PhoenixStrings.MonitorConfigExitConfirmTitle,
							PhoenixStrings.MonitorConfigExitConfirmMessage,

							new DialogButtonModel(
								PhoenixStrings.MonitorConfigFinishButtonText,
								new RelayCommand(async () => await ExitConfiguration())),

							new DialogButtonCancel(
								PhoenixStrings.CancelButton)
						)
					);
				}
			}
			catch (Exception ex)
			{
				Log.DebugException(ex);
			}
			finally
			{
				IsSaving = false;
			}
		}

		public async void ExecuteSelectionChangedCommand()
		{
			try
			{
				// Do not move to SelectionChanged code
				// because we need to be able to revoke the shift to the next in the collection
				// if we fail the validation.
				if (OldSelectedConfig != null 
					&& OldSelectedConfig != SelectedConfig)
				{
					// Validation runs only when the selection actually moved away from a known
					// previous config.
					var validated = await CheckForUniqueMonitorNumbers();
					if (!validated && OldSelectedConfig.HasNonUniqueId
						|| OldSelectedConfig.HasErrors)
					{
						// Reverts when validation failed and the previous config holds a duplicate
						// number, or whenever the previous config has errors.
						SelectedConfig = OldSelectedConfig;
						return;
					}

					// The new selection becomes the baseline for the next change only after
					// passing validation.
					OldSelectedConfig = SelectedConfig;
				}
			}
			catch (Exception ex)
			{
				Log.DebugException(ex);
			}
		}

		public async void ExecuteRebootCommand(MonitorConfig config)
		{
			bool reboot = false;
			// reboot is read right after ShowConfirmationDialog returns, so it is true only if the
			// confirm button's command ran before that call returned.
			_windowMgr.ShowConfirmationDialog(
				new ConfirmationDialogViewModel(
					PhoenixStrings.MonitorConfigSettingsRebootDialogTitle,
					PhoenixStrings.MonitorConfigSettingsRebootDialogText,

					new DialogButtonModel(
						PhoenixStrings.MonitorConfigSettingsRebootText,
						new RelayCommand(() => { reboot = true; })),

					new DialogButtonCancel(
						PhoenixStrings.CancelButton)
				));

			if (reboot)
			{
				ProgressDialogViewModel progressDialogViewModel = new ProgressDialogViewModel(
					PhoenixStrings.MonitorConfigSettingsRebootProgressDialogTitle,
					PhoenixStrings.MonitorConfigSettingsRebootProgressDialogText);
				try
				{
					// The progress dialog is closed and IsAnyConnecting refreshed in the finally,
					// whatever RebootDecoder does.
					_windowMgr.ShowProgressDialog(progressDialogViewModel);

					await RebootDecoder(config);
				}
				finally
				{
					NotifyPropertyChanged("IsAnyConnecting");
					progressDialogViewModel.Close();
				}
			}
		}

		public bool CanExecuteRebootCommand(MonitorConfig config)
		{
			// Reboot and restore need a connected Network config.
			return IsConnectedToTombstoneDecoder(config);
		}

		public async void ExecuteRestoreDefaultsCommand(MonitorConfig config)
		{
			bool restoreDefaults = false;
			_windowMgr.ShowConfirmationDialog(
				new ConfirmationDialogViewModel(
					PhoenixStrings.MonitorConfigSettingsRestoreDialogTitle,
					PhoenixStrings.MonitorConfigSettingsRestoreDialogText,

					new DialogButtonModel(
						PhoenixStrings.MonitorConfigSettingsRestoreButton,
						new RelayCommand(() => { restoreDefaults = true; })),

					new DialogButtonCancel(
						PhoenixStrings.CancelButton)
				));

			if (restoreDefaults)
			{
				await RestoreDefaults(config);
			}
		}

		public bool CanExecuteRestoreDefaultsCommand(MonitorConfig config)
		{
			return IsConnectedToTombstoneDecoder(config);
		}

		public MonitorConfig OldSelectedConfig
		{
			get => _oldSelectedConfig;
			set => Set(ref _oldSelectedConfig, value);
		}

		public bool IsConnectedToSystem()
		{
			// No workspace manager, no user, or a LocalUser all count as not connected to a
			// system.
			var userType = _workspaceManager?.CurrentUser?.GetType();
			return userType != null && userType != typeof(LocalUser);
		}

		public bool AllowSetMonitorNumber => IsConnectedToSystem() || SharedDisplay;

		public bool MustLogout { get; private set; }

		public bool IsAnyConnecting => MonitorConfigs.Any(c => c.ConnectionState == ConnectionState.Connecting);

		/// <summary>
		/// False for an empty collection, although All alone would return true.
		/// </summary>
		public bool AllMonitorsConnected => MonitorConfigs.Count > 0 && MonitorConfigs.All(c => c.IsConnected);

		public bool AtLeastOneDecoderConnectedAndMirageDriverNotInstalled
		{
			get
			{
				// Only true before Windows 8, when the driver is not found and at least one
				// Network config is connected.
				return
					!WindowsVersion.IsOSWindows8OrNewer
					&& !IsMirageInstalled()
					&& MonitorConfigs.Count > 0
					&& MonitorConfigs.Any(c => c.IsConnected && c.ConnectionOption == ConnectionOption.Network);
			}
		}

		public ISoftwareInstalledHelper SoftwareInstalledHelper
		{
			get
			{
				if (_softwareInstalledHelper == null)
				{
					_softwareInstalledHelper = new SoftwareInstalledHelper();
				}
				return _softwareInstalledHelper;
			}
			set
			{
				_softwareInstalledHelper = value;
			}
		}

		public bool AcceptAllIncomingVideoEnabled
		{
			get
			{
				// Requires a system connection, a selected config with a monitor number, and a
				// display that is not shared.
				return IsConnectedToSystem() && SelectedConfig?.MonitorNumber != null && !SharedDisplay;
			}
		}

		public bool IsSaving
		{
			get => _isSaving;
			private set
			{
				Set(ref _isSaving, value);
				// Re-queried on every change because CanExecuteFinishCommand reads IsSaving.
				FinishCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Ensures only a single workstation has a given monitor number 
		/// within the current configuration, as well as ensure only a single workstation
		/// has a given monitor number within the currently connected system. 
		/// </summary>
		/// 
		/// <returns>true if all monitor numbers are unique
		/// - OR -
		/// false if duplicate monitor numbers are found
		/// </returns>
		public async Task<bool> CheckForUniqueMonitorNumbers()
		{
			try
			{
				// Cleared first so the flags reflect only this pass; callers read HasNonUniqueId
				// afterwards.
				ResetMonitorConfigUniqueFlags();
				var systemId = _securityManager.SerSystem?.ID;

				var currentConfiguration = _configFileService.LoadConfiguration(false);
				var workstationId = currentConfiguration.WorkstationId;
				int existCount = 0;

				foreach (var monitorConfig in MonitorConfigs)
				{
					// Counts configs with the same number, the config itself included: numbers 3,
					// 3 and null give 2 for each 3 and both are flagged.
					existCount = MonitorConfigs.Count(mc => mc.MonitorNumber == monitorConfig.MonitorNumber);

					// Configs without a number are never flagged, even when several have none.
					if (monitorConfig.MonitorNumber != null)
					{
						// Require a user-defined monitor number to not already be defined in the same configuration. 
						if (existCount > 1)
						{
							HandleNonUniqueMonitorNumber(monitorConfig, currentConfiguration.WorkstationName);
						}
						// Verify a user-defined monitor number is unique in the connected system
						// but only if we're actually connected to the cloud
						else if (IsConnectedToSystem())
						{
							// Only numbers unique within this window are checked against the
							// system.
							var monitor = await _securityManager.Repository?.Monitors?.GetMonitorByNumberAsync(systemId, monitorConfig.MonitorNumber.Value);
							// A monitor registered under this workstation's own device id is not a
							// conflict.
							if(monitor != null && monitor.DeviceId != workstationId)
							{
								HandleNonUniqueMonitorNumber(monitorConfig, monitor.Name);
							}
						}
					}
				}
				// Covers both the local and the system-wide flags set above.
				return !MonitorConfigs.Any(mc => mc.HasNonUniqueId);
			}
			catch(Exception ex)
			{
				Log.DebugException(ex);
				// Rethrown after logging. Callers in async void methods, and the throttle
				// subscription, catch it.
				throw;
			}
		}

		private void ResetMonitorConfigUniqueFlags()
		{
			foreach (var monitorConfig in MonitorConfigs)
			{
				monitorConfig.HasNonUniqueId = false;
				monitorConfig.MonitorNumberNonUniqueText = string.Empty;
			}
		}

		private void HandleNonUniqueMonitorNumber(MonitorConfig monitorConfig, string workstationName)
		{
			monitorConfig.HasNonUniqueId = true;
			monitorConfig.MonitorNumberNonUniqueText = String.Format(PhoenixStrings.MonitorConfigSettingsNonUniqueMonitorNumberText, workstationName);
		}

		private bool IsMirageInstalled()
		{
			return SoftwareInstalledHelper.IsInstalled(MirageDriverDisplayName);
		}

		public async Task RebootDecoder(MonitorConfig config)
		{
			try
			{
				// Connecting shows progress through IsAnyConnecting until the reboot completes.
				config.ConnectionState = ConnectionState.Connecting;
				NotifyPropertyChanged("IsAnyConnecting");
				await _decoderFactory.RebootDecoder(config);
				config.ConnectionState = ConnectionState.Connected;
			}
			catch (Exception ex)
			{
				// On failure the config is shown Disconnected and the decoder removal runs without
				// being awaited, so its errors are not caught here.
				config.ConnectionState = ConnectionState.Disconnected;
				_decoderFactory.RemoveDecoder(config, false).RunAsync();
				Log.WarnException(ex);
			}
		}

		private async Task RestoreDefaults(MonitorConfig config)
		{
			try
			{
				config.ConnectionState = ConnectionState.Connecting;
				NotifyPropertyChanged("IsAnyConnecting");
				// The decoder is removed and the repository saved only after the defaults were
				// restored; a failure in either goes to the catch.
				await _decoderFactory.RestoreDecoderDefaults(config);
				await _decoderFactory.RemoveDecoder(config, true);
				config.ConnectionState = ConnectionState.Disconnected;
				Save();
				_windowMgr.ShowConfirmationDialog(
						new ConfirmationDialogViewModel(
							PhoenixStrings.MonitorConfigSettingsRestoreSuccessDialogTitle,
							PhoenixStrings.MonitorConfigSettingsRestoreSuccessDialogText,

							new DialogButtonDefault(
								PhoenixStrings.OkButton)
						));
			}
			catch (Exception ex)
			{
				// Removal is not awaited; the config is shown Disconnected and the failure dialog
				// appears regardless.
				_decoderFactory.RemoveDecoder(config, true).RunAsync();
				config.ConnectionState = ConnectionState.Disconnected;
				Log.WarnException(ex);
				_windowMgr.ShowConfirmationDialog(
					new ConfirmationDialogViewModel(
						PhoenixStrings.MonitorConfigSettingsRestoreUnsuccessDialogTitle,
						PhoenixStrings.MonitorConfigSettingsRestoreUnsuccessDialogText,

						new DialogButtonDefault(
							PhoenixStrings.OkButton)
					));
			}
			finally
			{
				NotifyPropertyChanged("IsAnyConnecting");
			}
		}

		private static bool IsConnectedToTombstoneDecoder(MonitorConfig config)
		{
			// Static and null-safe so the CanExecute handlers can pass the command parameter as
			// is.
			return config != null && config.ConnectionOption == ConnectionOption.Network && config.IsConnected;
		}

		private async Task ExitConfiguration()
		{
			// Non-network connections are started without awaiting; the window closes while they
			// run.
			foreach (var cfg in MonitorConfigs.Where(c => c.ConnectionOption != ConnectionOption.Network))
			{
				ExecuteConnectCommand(cfg).RunAsync();
			}

			await CloseMonitorConfiguration();
		}

		private async Task CloseMonitorConfiguration()
		{
			if (IsConnectedToSystem())
			{
				// If monitor number has changed then do DeviceAndMonitorSetup
				// Which will update the monitor number on the system and then reload monitor details (number and acceptAll incoming video)
				if(CheckMonitorConfigValueChanged(MonitorNumberHasChanged, SetOriginalMonitorInConfig))
				{
					// Reached only after SetOriginalMonitorInConfig has stored the old number on
					// each changed config, which the setup run can compare against.
					ISerSystem system = _securityManager.SerSystem;
					ConfigurationModel configurationModel = _configFileService.LoadConfiguration(false);
					ISystemCheck deviceAndMonitorSetup = CommonViewModelLocator.Resolve<DeviceAndMonitorSetup>();
					var address = configurationModel.CurrentSite.ServerAddress;					
					await deviceAndMonitorSetup.Run(system, address);
				}
			}

			// Computed before the window closes; any change of connection option or decoder id
			// requires a logout.
			MustLogout = CheckMonitorConfigValueChanged(DecoderValueHasChanged);
			await _windowMgr.CloseOpenedWindows<MonitorConfigurationWindow>(true);
		}

		/// <summary>
		/// Applies the original monitor number to the user model property for comparison against the updated monitor number
		/// </summary>
		/// <param name="originalMonitorConfig">The original monitor config</param>
		/// <param name="monitorConfig">The updated monitor config</param>
		private void SetOriginalMonitorInConfig(MonitorConfig originalMonitorConfig, MonitorConfig monitorConfig)
		{
			monitorConfig.OriginalMonitorNumber = originalMonitorConfig.MonitorNumber;
		}

		/// <summary>
		/// Determines whether the Decoder ID or Connection Option of the monitor has changed over a previous save.
		/// </summary>
		/// <param name="originalMonitorConfig">the original config before the app was opened</param>
		/// <param name="monitorConfig">the current/updated config after the app as been opened</param>
		/// <returns>true if there was a change, false otherwise</returns>
		private bool DecoderValueHasChanged(MonitorConfig originalMonitorConfig, MonitorConfig monitorConfig)
		{
			return monitorConfig.ConnectionOption != originalMonitorConfig.ConnectionOption
				|| monitorConfig.DecoderId != originalMonitorConfig.DecoderId;
		}

		/// <summary>
		/// Determines whether the Monitor Number is different between the original config before the app was opened and the current config
		/// </summary>
		/// <param name="originalMonitorConfig">the original config before the app was opened</param>
		/// <param name="monitorConfig">the current/updated config after the app as been opened</param>
		/// <returns>true if there was a change, false otherwise</returns>
		private bool MonitorNumberHasChanged(MonitorConfig originalMonitorConfig, MonitorConfig monitorConfig)
		{
			return monitorConfig.MonitorNumber != originalMonitorConfig.MonitorNumber;
		}

		private bool CheckMonitorConfigValueChanged(Func<MonitorConfig, MonitorConfig, bool> func, Action<MonitorConfig, MonitorConfig> action = null)
		{
			bool changed = false;
			// Every pair is visited without stopping at the first change, so the action runs for
			// each changed config.
			foreach (MonitorConfig originalMonitorConfig in _originalMonitorConfigs)
			{
				var monitorConfig = MonitorConfigs.FirstOrDefault(mc => originalMonitorConfig.TopLeft == mc.TopLeft);
				if(monitorConfig == null)
				{
					continue;
				}
				if (func(originalMonitorConfig, monitorConfig))
				{
					action?.Invoke(originalMonitorConfig, monitorConfig);
					changed = true;
				}
			}
			return changed;
		}

		public void Save()
		{
			try
			{
				// Only IO and access failures are reported to the user; other exceptions propagate
				// after the finally block.
				_repo.Save(true);
			}
			catch (System.IO.IOException ex)
			{
				Log.DebugException(ex);

				_windowMgr.ShowConfirmationDialog(
					new ConfirmationDialogViewModel(
						PhoenixStrings.SaveFailedDialogTitle,
						PhoenixStrings.ConfigurationFileSaveFailedMessage,
						new DialogButtonCancel(
							PhoenixStrings.OkButton)));
			}
			catch (System.UnauthorizedAccessException ex)
			{
				Log.DebugException(ex);

				_windowMgr.ShowConfirmationDialog(
					new ConfirmationDialogViewModel(
						PhoenixStrings.SaveFailedDialogTitle,
						PhoenixStrings.ConfigurationFileSaveFailedMessage,
						new DialogButtonCancel(
							PhoenixStrings.OkButton)));
			}
			finally
			{
				// Cancel is disabled even when the save failed.
				_cancelEnabled = false;
			}

			// Save is called after connection state changes, so the aggregate bindings are
			// refreshed here.
			NotifyPropertyChanged("AllMonitorsConnected");
			NotifyPropertyChanged("AtLeastOneDecoderConnectedAndMirageDriverNotInstalled");
		}

		private void config_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// when the decoder is changed, see if there is any more than one with that IP address
			if (e.PropertyName == "DecoderId")
			{
				// Every config is rechecked because changing one decoder id can create or remove a
				// duplicate on another.
				foreach (var config in MonitorConfigs)
				{
					config.HasNonUniqueId = !ConfigHasUniqueId(config);
				}
			}
			else if (e.PropertyName == "ConnectionOption")
			{
				// Acts on SelectedConfig rather than the sender; choosing Container connects it at
				// once.
				if (SelectedConfig != null && SelectedConfig.ConnectionOption == ConnectionOption.Container)
				{
					ExecuteConnectCommand(SelectedConfig).RunAsync();
				}
			}
			else if (e.PropertyName == "MonitorNumber")
			{
				_cancelEnabled = true;
				if (!SharedDisplay)
				{
					// Setting a first number turns AcceptAllIncomingVideo on and clearing it turns
					// it off; changing one number to another leaves it as is.
					if ((SelectedConfig.MonitorNumber != null) && (SelectedConfig.LastMonitorNumber == null))
					{
						SelectedConfig.AcceptAllIncomingVideo = true;
					}
					else if (SelectedConfig.MonitorNumber == null)
					{
						SelectedConfig.AcceptAllIncomingVideo = false;
					}
					NotifyPropertyChanged("AcceptAllIncomingVideoEnabled");
				}

				// Queued for the throttled uniqueness check instead of checking on every
				// keystroke.
				_monitorNumberChangedSubject.OnNext(SelectedConfig.MonitorNumber);
			}
			else if (e.PropertyName == "AcceptAllIncomingVideo")
			{
				_cancelEnabled = true;
			}
		}

		private bool ConfigHasUniqueId(MonitorConfig config)
		{
			// Only Network configs count: two Network configs with the same decoder id give 2, so
			// both are flagged; a Container config never adds to the count.
			return MonitorConfigs.Count(c => c.ConnectionOption == ConnectionOption.Network && c.DecoderId == config.DecoderId) <= 1;
		}

		public void ReconcileVncConfiguration()
		{
			// If no one is using VNC, don't try to configure it
			if (_repo.MonitorConfigCollection.Count(c => c.ConnectionOption == ConnectionOption.Network) == 0)
			{
				// With no Network config no VNC ports are needed, so the maintenance service is
				// not contacted.
				return;
			}

			var expectedExtraPortsConfiguration = _repo.GetVncExtraPortsConfigurationString();

			try
			{
				// Failures are only logged; the connect or finish that called this carries on.
				_maintenanceServiceFactory.Run((service) =>
					service.ReconcileVncExtraPortsConfiguration(expectedExtraPortsConfiguration));
			}
			catch (ActionNotSupportedException ex)
			{
				Log.DebugException("Could not set VNC port configuration. Possibly wrong service version installed.", ex);
			}
			catch (Exception e)
			{
				Log.DebugException("Could not set VNC port configuration.", e);
			}
		}

		private async Task<bool> CheckTightVncServiceRunning()
		{
			bool success = false;
			try
			{
				// Runs the service call off the calling thread; any failure is logged and reported
				// as false, which blocks connecting.
				success = await Task.Run(() =>
				{
					return _maintenanceServiceFactory.Run((service) =>
					service.CheckIsVncServiceRunning());
				});
			}
			catch (Exception)
			{
				Log.Info("Error checking if TightVNC service is running.");
			}
			return success;
		}
	}
}
