/*
 * View model that exposes the prime panel's docking state, login configuration flags and three
 * commands to its view. The undock and swap-side commands forward straight to the injected dock
 * manager, while logout broadcasts a forced-logoff request over the default MVVM Light messenger.
 * A property observer on the login manager's configuration model and a ConfigurationSavedMessage
 * subscription re-raise change notifications for computed properties, which read the configuration
 * on every access instead of caching it. Cleanup unregisters this instance from the messenger and
 * detaches the UseMultipleSites handler from the observer.
 */
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Prime
{
    public class PrimeViewModel : SeViewModelBase
    {
        public RelayCommand UndockPrimeCommand { get; private set; }

        public RelayCommand LogoutCommand { get; private set; }

        public RelayCommand SwapPrimeSideCommand { get; private set; }

        private readonly IPrimeDockManager _primeDockManager;
        private bool _aboutToBeDocked;
        /// <summary>
        /// Backing field for IsDockedInTabWindow, which stores a PrimeDockPosition value rather
        /// than a flag.
        /// </summary>
        private PrimeDockPosition _dockedInTabWindow;

        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ILoginManager _loginManager;
        private readonly IAlertsManager _eventNotificationsManager;

        private readonly IBookmarkManager _bookmarkManager;
        public IBookmarkManager BookmarkManager => _bookmarkManager;

        private readonly IWorkspaceManager _workspaceManager;
        private readonly PropertyObserver<ConfigurationModel> _configurationModelPropertyObserver;

        private bool _userHasViewBookmarkPermission;

        public PrimeViewModel(IPrimeDockManager primeDockManager, IGlobalWindowManager globalWindowManager, ILoginManager loginManager, IAlertsManager eventNotificationsManager, IBookmarkManager bookmarkManager, IWorkspaceManager workspaceManager)
        {
            _primeDockManager = primeDockManager;
            _globalWindowManager = globalWindowManager;
            _loginManager = loginManager;
            _eventNotificationsManager = eventNotificationsManager;
            _bookmarkManager = bookmarkManager;
            _workspaceManager = workspaceManager;

            UndockPrimeCommand = new RelayCommand(UndockPrimeToStandaloneWindow);
            LogoutCommand = new RelayCommand(ExecuteLogoutCommand);
            SwapPrimeSideCommand = new RelayCommand(ExecuteSwapPrimeSideCommand);

            // The observer is bound to the ConfigurationModel instance returned at construction
            // time. A UseMultipleSites change affects both IsMultiServerModeSelected and
            // IsMsaNoCredentialsModeEnabled (the latter is the AND of both flags), so both are
            // raised; an MsaNoCredentialsMode change can only affect the latter.
            _configurationModelPropertyObserver = new PropertyObserver<ConfigurationModel>(_loginManager.ConfigurationModel)
            .RegisterHandler(configurationModel => configurationModel.UseMultipleSites, x =>
            {
                NotifyPropertyChanged(nameof(IsMultiServerModeSelected));
                NotifyPropertyChanged(nameof(IsMsaNoCredentialsModeEnabled));
            })
            .RegisterHandler(configurationModel => configurationModel.MsaNoCredentialsMode, x =>
            {
                NotifyPropertyChanged(nameof(IsMsaNoCredentialsModeEnabled));
            });

            // Configuration saves arrive as a message rather than as a property change, so this
            // handler refreshes bound values such as WorkstationName, which the observer does not
            // watch.
            Messenger.Default.Register<ConfigurationSavedMessage>(this, OnConfigurationSaved);
        }

        public override void Cleanup()
        {
            Log.Debug("Cleanup");
            // Unregister removes every messenger registration this instance holds, including the
            // ConfigurationSavedMessage handler, before the base cleanup runs.
            Messenger.Default.Unregister(this);
            base.Cleanup();
            _configurationModelPropertyObserver?.UnregisterHandler(cm => cm.UseMultipleSites);
        }

        internal void UndockPrimeToStandaloneWindow()
        {
            _primeDockManager.UndockPrimeToStandaloneWindow();
        }

        /// <summary>
        /// Setting the position also raises DockedTabWindow so bindings on it re-read the dock
        /// manager; DockedTabWindow itself never reads this field.
        /// </summary>
        public PrimeDockPosition IsDockedInTabWindow
        {
            get { return _dockedInTabWindow; }
            set
            { 
                _dockedInTabWindow = value;
                NotifyPropertyChanged(nameof(IsDockedInTabWindow));
                NotifyPropertyChanged(nameof(DockedTabWindow));
            }
        }

        public bool IsAboutToBeDocked
        {
            get { return _aboutToBeDocked; }
            set { _aboutToBeDocked = value; NotifyPropertyChanged(nameof(IsAboutToBeDocked)); }
        }

        public ILoginManager LoginManager => _loginManager;

        /// <summary>
        /// The as-cast yields null instead of throwing when the dock manager's current window is
        /// not a WPF Window.
        /// </summary>
        public Window PrimeWindow => _primeDockManager.PrimeCurrentWindow as Window;

        public Screen PrimeScreen => PrimeWindow.ValueOrDefault(w => w.GetScreen());
        
        /// <summary>
        /// Null whenever the dock manager reports the prime as not docked; otherwise it is the same
        /// window that PrimeWindow returns.
        /// </summary>
        public Window DockedTabWindow
        {
            get
            {
                if (!_primeDockManager.IsPrimeDocked)
                {
                    return null;
                }
                return _primeDockManager.PrimeCurrentWindow as Window;
            }
        }

        /// <summary>
        /// Enables or Disables the bookmark indicator
        /// </summary>
        public bool UserHasViewBookmarkPermission
        {
            get { return _userHasViewBookmarkPermission; }
            private set
            {
                if (_userHasViewBookmarkPermission != value)
                {
                    _userHasViewBookmarkPermission = value;
                    NotifyPropertyChanged(nameof(UserHasViewBookmarkPermission));
                }
            }
        }

	    /// <summary>
	    /// These three read the configuration model on every access. Example: UseMultipleSites true
	    /// with MsaNoCredentialsMode false gives IsMultiServerModeSelected true but
	    /// IsMsaNoCredentialsModeEnabled false.
	    /// </summary>
	    public bool IsMultiServerModeSelected => _loginManager.ConfigurationModel.UseMultipleSites;
		public bool IsMsaNoCredentialsModeEnabled => _loginManager.ConfigurationModel.MsaNoCredentialsMode && _loginManager.ConfigurationModel.UseMultipleSites;
		public string WorkstationName => _loginManager.ConfigurationModel.WorkstationName;

		/// <summary>
		/// Raises only IsMultiServerModeSelected and WorkstationName; IsMsaNoCredentialsModeEnabled
		/// gets its notifications from the property observer.
		/// </summary>
		private void OnConfigurationSaved(ConfigurationSavedMessage obj)
        {
            NotifyPropertyChanged(nameof(IsMultiServerModeSelected));
            NotifyPropertyChanged(nameof(WorkstationName));
        }

        private void ExecuteLogoutCommand()
        {
            // This view model does not log off itself; whichever component handles
            // RequestUserLogoffMessage acts on the request, with forceLogoff set to true.
            Messenger.Default.Send(new RequestUserLogoffMessage(forceLogoff: true));
        }

        public IPrimeDockManager PrimeDockManager => _primeDockManager;

        private void ExecuteSwapPrimeSideCommand()
        {
            _primeDockManager.SwapPrimeSide();
        }
    }
}
