/*
 * Starts and stops the orchestrator that drives the decoders, and turns startup problems into
 * error dialogs. Start runs its checks in order: a VNC service check when enhanced decoders exist,
 * getting or creating the VNC password, starting the orchestrator, then time-drift and resolution
 * checks. Each problem is reported to the user without aborting the rest of startup. Decoder
 * errors sent through the default Messenger are also shown, and every dialog is marshalled through
 * the dispatcher.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.UI.Core.Converters;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Properties;

using Dranetia.Phoenix.UI.Startup;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Tucson.Exceptions;

using Dranetia.Phoenix.Services.Video;
using Communication.Services;

using Humanizer;

using NodaTime;
using Dranetia.Phoenix.Common.Messages;



namespace Dranetia.Phoenix.UI.Util
{
	public class TucsonManager : ITucsonManager
	{
		private readonly IOrchestrator _orchestrator;
		private readonly IServiceClientFactory<IMaintenanceService> _maintenanceServiceFactory;
		private readonly IVncConfigurationManager _vncConfigurationManager;
		private readonly Lazy<IGlobalWindowManager> _globalWindowManagerProvider;
		private readonly IDispatcher _dispatcher;
		private readonly ILoginManager _loginManager;
		private readonly ITucsonControllerFactory _tucsonControllerFactory;

		public TucsonManager(IOrchestrator orchestrator, IServiceClientFactory<IMaintenanceService> maintenanceServiceFactory, IVncConfigurationManager vncConfigurationManager, Lazy<IGlobalWindowManager> globalWindowManagerProvider, IDispatcher dispatcher,
			ILoginManager loginManager, ITucsonControllerFactory tucsonControllerFactory)
		{
			_orchestrator = orchestrator;
			_maintenanceServiceFactory = maintenanceServiceFactory;
			_vncConfigurationManager = vncConfigurationManager;
			_globalWindowManagerProvider = globalWindowManagerProvider;
			_dispatcher = dispatcher;
			_loginManager = loginManager;
			_tucsonControllerFactory = tucsonControllerFactory;

			// The registration lasts for the object's lifetime, and Stop does not unregister it.
			Messenger.Default.Register<DecoderErrorMessage>(this, DisplayDecoderError);
		}

		public async Task Start(INotifyStartupStageChanged startUpChangeNotifier)
		{
			// It is possible that the workspace is re-logged in, in which case we don't 
			// want to try to start tucson again.
			if (_orchestrator.IsStarted)
			{
				return;
			}
			
			if (_orchestrator.HasEnhancedDecoders)
			{
				startUpChangeNotifier.ChangeStage(StartupStages.ConnectingToDecoders);
				// A failed check only shows a dialog, and startup continues to the orchestrator.
				if (!await CheckIsVncServiceRunning())
				{
					DisplayDecoderError(PhoenixStrings.TightVncNotEnabledErrorTitle, PhoenixStrings.TightVncNotEnabledErrorMessage, PhoenixStrings.TightVncNotEnabledErrorMessageHint);
				}
			}
			// The maintenance-service calls and decryption run off the calling thread. If any of
			// them fails, an empty string is passed on as the password.
			string plainTextVncPassword = await Task.Run(() => GetPlainTextVncPassword());
			await StartOrchestrator(plainTextVncPassword);

			startUpChangeNotifier.ChangeStage(StartupStages.SynchronizingSystemTime);
			await CheckDecoderTimes();

			// check if the decoders have different resolutions, if so warn the user
			await CheckDecoderResolutionMismatches();
		}

		private async Task<bool> CheckIsVncServiceRunning()
		{
			bool success = false;
			try
			{
				success = await Task.Run(() => _vncConfigurationManager.CheckIsVncServiceRunning());
			}
			catch (Exception ex)
			{
				// A thrown exception counts as the service not running, so Start shows the VNC
				// dialog.
				Log.InfoException(ex);
			}
			return success;
		}
		 
		public void Stop()
		{
			// stop the orchestrator
			_orchestrator.Stop();

			// dispose any decoder control clients we are holding
			_tucsonControllerFactory.DisposeAsync().RunAsync();
		}

		private string GetPlainTextVncPassword()
		{
			var decryptedVncPassword = string.Empty;

			try
			{
				// get or create an encrypted vnc password from the maintenance service
				byte[] encryptedVncPassword;
				// An existing password is reused; a new one is created only when none is set.
				if (_maintenanceServiceFactory.Run(service => service.IsVncPasswordSet()))
				{
					encryptedVncPassword = _maintenanceServiceFactory.Run(service => service.GetVncPassword());
				}
				else
				{
					// create a new one
					encryptedVncPassword = _maintenanceServiceFactory.Run(service => service.CreateNewVncPassword());
				}

				// decrypt it
				decryptedVncPassword = _vncConfigurationManager.DecryptPassword(encryptedVncPassword);
			}
			catch (Exception exception)
			{
				Log.WarnException(exception);
			}

			return decryptedVncPassword;
		}
		
		private async Task StartOrchestrator(string plainTextVncPassword)
		{
			StringBuilder messages = new StringBuilder();

			try
			{
				await _orchestrator.StartAsync(plainTextVncPassword);
			}
			catch (AggregateException ae)
			{
				var converter = new DecoderExceptionToFriendlyMessageConverter();

				foreach (var e in ae.InnerExceptions)
				{
					// Only decoder exceptions become user messages, and all others are just
					// logged.
					if ((e is DecoderException) == false)
					{
						Log.WarnException(e);
						continue;
					}

					var friendlyMessageText = converter.Convert(e, null, null, System.Globalization.CultureInfo.CurrentCulture) as string;

					// Converted messages that come back empty are dropped, so a dialog appears
					// only when there is text.
					if (friendlyMessageText.HasValue())
					{
						messages.AppendLine(friendlyMessageText);
					}
				}

			}
			finally
			{
				// Sent in finally, so listeners get it whether startup succeeded, failed with
				// collected decoder errors, or threw another exception that propagates from here.
				Messenger.Default.Send(new SystemUpdatesFinishedMessage());

				if (messages.Length > 0)
				{
					// All collected decoder messages appear together in one dialog, one per line.
					DisplayDecoderError(new DecoderErrorMessage((string)null, messages.ToString()));
				}
			}
		}

		private async Task CheckDecoderResolutionMismatches()
		{
			var mismatchedDecoders = await _orchestrator.GetMismatchedDecoderResolutions();

			// Returns without any dialog when every decoder matches.
			if (mismatchedDecoders.Any() == false) return;

			var sb = new StringBuilder();
			foreach (var kvp in mismatchedDecoders)
			{
				var monitor = kvp.Key.Monitor;
				var size = kvp.Value;

				// One line per mismatched decoder, with its monitor id and the size reported for
				// it.
				sb.AppendLine(string.Format(PhoenixStrings.DecoderResolutionMismatchErrorLine, monitor.Id, size.Width, size.Height));
			}

			DisplayDecoderError(PhoenixStrings.DecoderResolutionMismatchDialogTitle,
				PhoenixStrings.DecoderResolutionMismatchErrorMessage,
				sb.ToString());
		}

		private async Task CheckDecoderTimes()
		{
			// The setting is a threshold: decoders whose clock offset the orchestrator reports as
			// beyond this many milliseconds are listed.
			var maximumTimeDivergence = Duration.FromMilliseconds(Settings.Default.MinTimeDivergenceForNotificationInMilliseconds);
			var out_of_time_sync_map = await _orchestrator.GetDecodersWithDivergentTime(maximumTimeDivergence);

			// if a problem
			if (out_of_time_sync_map.Any())
			{
				var sb = new StringBuilder();
				foreach(var kvp in out_of_time_sync_map)
				{
					int decoderId = kvp.Key;
					Duration offset = kvp.Value;
					// Each line is indented with a tab and shows the decoder id and its offset as
					// humanized text rather than raw milliseconds.
					var line = "\t" + string.Format(PhoenixStrings.TimeGreaterThanMaxDivergenceDecoderLine, decoderId, offset.ToTimeSpan().Humanize());
					sb.AppendLine(line);
				}

				// notify user
				DisplayDecoderError(
					PhoenixStrings.TimeGreaterThanMaxDivergenceTitle,
					null,
					string.Format(
						PhoenixStrings.TimeGreaterThanMaxDivergenceMessage,
						sb.ToString()
					)
				);
			}
		}

		private void DisplayDecoderError(DecoderErrorMessage message)
		{
			DisplayDecoderError(PhoenixStrings.DecoderUpdateErrorDialogTitle, message.Text, message.ErrorDetailText);
		}

		private void DisplayDecoderError(string title, string text, string detailText)
		{
			var vm = new ErrorDialogViewModel(title, text, detailText);

			// The lazy window manager is first resolved inside the dispatched action, and the
			// dialog is shown there, so callers on background threads or messenger callbacks can
			// use this.
			_dispatcher.Dispatch(() => _globalWindowManagerProvider.Value.ShowErrorDialog(vm));
		}
	}
}
