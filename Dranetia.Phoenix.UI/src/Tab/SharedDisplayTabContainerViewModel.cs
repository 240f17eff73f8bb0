using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Unity;
using Thickness = System.Windows.Thickness;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    ///     Tab container view model created primarily for the shared display tab.
    /// </summary>
    public class SharedDisplayTabContainerViewModel : TabContainerViewModelBase
    {
        public SharedDisplayTabContainerViewModel(ViewModelContext viewModelContext,
                                                  IWorkspaceManager workspaceManager,
                                                  ITabLayoutManager layoutManager,
                                                  IShutdownManager shutdownManager,
                                                  IGlobalWindowManager globalWindowManager,
                                                  IUnityContainer container,
                                                  ISecurityManager securityManager,
                                                  IKeyboardShortcutManager keyboardShortcutManager,
                                                  ILoginManager loginManager,
                                                  IViewModelFactory viewModelFactory,
                                                  ILocalMonitorServiceComponent monitorManager,
                                                  ISharedDisplayApplicationLifecycle sharedDisplayApplicationLifecycle)
            : base(viewModelContext,
                   workspaceManager,
                   layoutManager,
                   shutdownManager,
                   globalWindowManager,
                   container,
                   securityManager,
                   keyboardShortcutManager,
                   loginManager,
                   viewModelFactory,
                   monitorManager)
        {
            _sharedDisplayAppLifecycle = sharedDisplayApplicationLifecycle;
            ShowSharedDisplaySettingsDialogCommand =
                new RelayCommand(ExecuteShowSharedDisplaySettingsDialogCommand);
            ShowExitPromptCommand = new RelayCommand(ExecuteShowExitPromptCommand);

            // Closing starts blocked; something else must set this to true before the window can
            // actually close.
            ShouldSharedDisplayTabClose = false;
        }

        public bool ShouldSharedDisplayTabClose
        {
            get { return _shouldSharedDisplayTabClose; }
            // The final false means no property-change message is broadcast.
            set { Set(ref _shouldSharedDisplayTabClose, value, false); }
        }

        /// <summary>
        ///     Command to show shared display settings dialog from the manager
        /// </summary>
        public RelayCommand ShowSharedDisplaySettingsDialogCommand { get; }

        /// <summary>
        ///     Show exit prompt by shutting down shared display tab
        /// </summary>
        public RelayCommand ShowExitPromptCommand { get; }

        /// <summary>
        /// Fixed offset of 4 at the top only, applied when the window is maximized and the space
        /// between cells is collapsed.
        /// </summary>
        public Thickness MaximizedAndCollapsedWindowMargin => new Thickness(0, 4, 0, 0);

        /// <summary>
        ///     Show shared display settings dialog
        /// </summary>
        private void ExecuteShowSharedDisplaySettingsDialogCommand()
        {
            _globalWindowManager.ShowSharedDisplaySettingsDialog();
        }

        /// <summary>
        ///     Show exit propmt
        /// </summary>
        private void ExecuteShowExitPromptCommand()
        {
            // Marks the shutdown as user-initiated before prompting.
            _sharedDisplayAppLifecycle.UpdateUserInitiatedShutdown(true);
            _sharedDisplayAppLifecycle.PromptToExitApplication();
        }

        /// <summary>
        ///     Prevents the shared display tabs from closing when using alt+tab or clicking the X button.
        /// </summary>
        /// <param name="sender">The interop object which sent the message.</param>
        /// <param name="args">The CancelEventArgs that contains the event data.</param>
        public void ExecuteWindowClosingCommand(object sender, CancelEventArgs args)
        {
            // While closing is allowed, the event passes through untouched.
            if (ShouldSharedDisplayTabClose)
            {
                return;
            }

            // Cancels the close and opens the settings dialog instead.
            args.Cancel = true;
            _globalWindowManager.ShowSharedDisplaySettingsDialog();
        }

        /// <summary>
        ///     Backing variable for <see cref="ShouldSharedDisplayTabClose" />.
        /// </summary>
        private bool _shouldSharedDisplayTabClose;

        /// <summary>
        ///     Shared display application lifecycle
        /// </summary>
        private readonly ISharedDisplayApplicationLifecycle _sharedDisplayAppLifecycle;
    }
}
