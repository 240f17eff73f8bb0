/*
 * Opens, positions and tracks the application's secondary windows and modal dialogs, and reports
 * which configured sites are online or offline. Most methods follow one path: pick an owner from
 * the windows already open (the active tab window, the visible prime window or the main window),
 * create the window, hook the shared ChildWindow_Closed handler and z-order monitoring, then
 * either call Show or hand the window to the modal dialog service. Several windows are
 * single-instance: an open one is found through Application.Current.Windows, _stateInfo.Windows or
 * the window component and raised instead of creating another. Dialog outcomes come back either as
 * the modal service's result or as view model properties read after the modal call returns.
 */
using Dranetia.Phoenix.Common.Dialogs.ExpirationWarning;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.Help;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewWindow;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Messages;
using Unity;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// Apart from the saved views window, instances keep no list of open windows; each method looks
    /// windows up again through Application.Current.Windows, _stateInfo.Windows or the window
    /// component every time it runs.
    /// </summary>
    public class CustomUiComponent : ICustomUiComponent
    {
        private readonly IOrchestrator _orchestrator;
        private readonly ICommonGlobalWindowManager _commonWindowManager;
        private readonly IConfirmationDialogComponent _confirmationDialogComponent;
        private readonly IWindowEventsComponent _windowEventsComponent;
        private readonly IWindowZIndexComponent _windowZIndexComponent;
        private readonly IWindowComponent _windowComponent;
        private readonly IPrimeWindowComponent _primeWindowComponent;
        private readonly ITabWindowComponent _tabWindowComponent;
        /// <summary>
        /// The Lazy wrappers defer creating the dock, workspace and login managers until a method
        /// first reads .Value, so constructing this component does not create them.
        /// </summary>
        private readonly Lazy<IPrimeDockManager> _primeDockManager;
        /// <summary>
        /// Shared window-manager state: the keys of its Windows collection are searched for
        /// single-instance windows, and ShowErrorDialog closes and clears its UpdateProgressDialog.
        /// </summary>
        private readonly WindowManagerStateInfo _stateInfo;
        private readonly ISecurityManager _securityManager;
        private readonly Lazy<IWorkspaceManager> _workspaceManager;
        private readonly Lazy<ILoginManager> _loginManager;
        private readonly IModalDialogService _modalDialogService;
        /// <summary>
        /// The one open saved views window. ShowSavedViewsWindow sets it when it creates the
        /// window, and the window's Closed handler sets it back to null.
        /// </summary>
        private SavedViewsWindow _savedViewsWindow;

        public List<SystemModel> OnlineSites
        {
            get
            {
                // Each read queries the connection store again and returns a new list. A missing
                // security manager, repository or connection store gives an empty list rather than
                // an exception.
                if (_securityManager != null && _securityManager.Repository != null && _securityManager.Repository.ConnectionStore != null)
                {
                    return _securityManager.Repository.ConnectionStore.GetConnectedSites().ToList();
                }
                return new List<SystemModel>();
            }
        }

        public List<SystemModel> AllSites
        {
            get
            {
                // Reading _loginManager.Value here creates the login manager on first use. Each
                // configured site is converted with ToSystemModel into a list that is new on every
                // read, and a missing configuration or site collection gives an empty list.
                if (_loginManager != null && _loginManager.Value.ConfigurationModel != null &&  _loginManager.Value.ConfigurationModel.Sites != null)
                {
                   return _loginManager.Value.ConfigurationModel.Sites.Select(s => s.ToSystemModel()).ToList();
                }
                return new List<SystemModel>();
            }
        }

        public List<SystemModel> OfflineSites
        { 
            get
            {
                // Configured sites that are not connected, matched with SystemModelComparer rather
                // than by reference. For example, configured A, B and C with only B connected
                // gives A and C. Except also returns distinct items, so a site configured twice
                // appears once.
                return AllSites.Except(OnlineSites, new SystemModelComparer()).ToList();
            }
        }

        public CustomUiComponent(IOrchestrator orchestrator,
            ICommonGlobalWindowManager commonWindowManager,
            IConfirmationDialogComponent confirmationDialogComponent,
            IWindowEventsComponent windowEventsComponent,
            IWindowZIndexComponent windowZIndexComponent,
            IWindowComponent windowComponent,
            IPrimeWindowComponent primeWindowComponent,
            ITabWindowComponent tabWindowComponent,
            Lazy<IPrimeDockManager> primeDockManager,
            Lazy<IWorkspaceManager> workspaceManager,
            WindowManagerStateInfo stateInfo,
            Lazy<ILoginManager> loginManager,
            ISecurityManager securityManager,
            IModalDialogService modalDialogService)
        {
            // The constructor only stores its dependencies; it creates no window and resolves none
            // of the lazy dependencies.
            _orchestrator = orchestrator;
            _commonWindowManager = commonWindowManager;
            _confirmationDialogComponent = confirmationDialogComponent;
            _windowEventsComponent = windowEventsComponent;
            _windowZIndexComponent = windowZIndexComponent;
            _windowComponent = windowComponent;
            _primeWindowComponent = primeWindowComponent;
            _tabWindowComponent = tabWindowComponent;
            _primeDockManager = primeDockManager;
            _workspaceManager = workspaceManager;
            _stateInfo = stateInfo;
            _loginManager = loginManager;
            _securityManager = securityManager;
            _modalDialogService = modalDialogService;
        }

        public void RegisterWindow(Window window)
        {
            // Removing the handler before adding it keeps exactly one ChildWindow_Closed
            // subscription, even when the same window is registered more than once.
            window.Closed -= _windowEventsComponent.ChildWindow_Closed;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);
            // Windows that implement ILayer are also handed to the orchestrator; other windows get
            // only the close and z-order hooks.
            if (window is ILayer)
            {
                _orchestrator.Register(window as ILayer);
            }
        }

        public T ShowWindow<T>(bool singleInstance = false, string windowPositionSettingKey = null, SeViewModelBase viewModel = null) where T : Window
        {
            var windowType = typeof(T);
            // With singleInstance, an existing window whose runtime type is exactly T is activated
            // and returned instead of creating a new one; a subclass of T does not count as a
            // match.
            if (singleInstance)
            {
                T window = _stateInfo.Windows.Select(kvp => kvp.Key).FirstOrDefault(w => w.GetType() == windowType) as T;
                if (window != null)
                {
                    window.Activate();
                    return window;
                }
            }
            // Activator.CreateInstance requires T to have a public parameterless constructor and
            // throws otherwise.
            T newWindow = (T)Activator.CreateInstance(windowType);
            // The view model is assigned only when one is given, so a window that sets its own
            // DataContext keeps it.
            if (viewModel != null)
            {
                newWindow.DataContext = viewModel;
            }
            // New windows from this method are always owned by the application main window,
            // whatever window is currently active.
            newWindow.Owner = Application.Current.MainWindow;

            RegisterWindow(newWindow);
            WindowSaveRestorePositionHelper windowSaveRestorePositionHelper = null;
            // When a key is given, WindowSaveRestorePositionHelper receives the window before Show
            // and OnWindowShown after Show, in that order; without a key neither step happens.
            if (windowPositionSettingKey.HasValue())
            {
                windowSaveRestorePositionHelper = new WindowSaveRestorePositionHelper(newWindow, windowPositionSettingKey, Properties.Settings.Default);
            }

            newWindow.Show();

            if (null != windowSaveRestorePositionHelper)
            {
                windowSaveRestorePositionHelper.OnWindowShown();
            }
            return newWindow;
        }

        public void ShowSavedViewsWindow()
        {
            // Only one saved views window is kept, and a second call activates the open one.
            // Because the Closed handler clears the field, the next call builds a fresh window; a
            // closed WPF window cannot be shown again.
            if (_savedViewsWindow == null)
            {
                _savedViewsWindow = new SavedViewsWindow();
                _savedViewsWindow.Owner = Application.Current.MainWindow;

                RegisterWindow(_savedViewsWindow);

                _savedViewsWindow.Closed += (s, e) =>
                {
                    _savedViewsWindow = null;
                };

                _savedViewsWindow.Show();
            }
            else
            {
                _savedViewsWindow.Activate();
            }
        }
        public void ShowEditDataSourceDialog(IxmeriaDataSourceModel dataSourceModel, bool bOpenOnActiveTab)
        {
            Window parentWindow = null;

            // With bOpenOnActiveTab the owner is the tab window holding the active tab, and it
            // stays null if no window holds it. Otherwise the dock manager's current prime window
            // is used, falling back to the main window.
            if (bOpenOnActiveTab)
            {
                parentWindow = GetParentWindowOfActiveTab();
            }
            else
            {
                parentWindow = _primeDockManager.Value.PrimeCurrentWindow as Window;

                if (parentWindow == null)
                {
                    parentWindow = Application.Current.MainWindow;
                }
            }

            var dialog = new EditDataSourceDialog();
            dialog.Owner = parentWindow;
            // The dialog gets the close and z-order hooks directly instead of going through
            // RegisterWindow, so the orchestrator step of RegisterWindow is skipped.
            dialog.Closed += _windowEventsComponent.ChildWindow_Closed;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _windowZIndexComponent.MonitorWindowZIndexChanges(dialog);

            dialog.DataSource = dataSourceModel;
            _modalDialogService.ShowModalDialog(dialog);
        }

        public void ShowTagsWindow(TagsWindowViewModel tagsWindowViewModel)
        {
            // GetPrimeOrTabWindow(true) returns the visible prime window outside shared display
            // mode, and only in that mode falls back through the tab windows. The main window is
            // the last fallback.
            Window parentWindow = GetPrimeOrTabWindow(true);
            if (parentWindow == null)
            {
                parentWindow = Application.Current.MainWindow;
            }

            TagsWindow window = _commonWindowManager.CreateWindow<TagsWindow>(tagsWindowViewModel);
            window.Owner = parentWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The Tags window position is saved and restored under the TagsWindowPosition setting
            // name.
            window.EnabledSaveRestorePositionHelper(nameof(Settings.Default.TagsWindowPosition), Settings.Default);
            _modalDialogService.ShowModalDialog(window);
        }

        public bool ShowTagsResultsDialog(TagsResultsDialogViewModel tagsResultsDialogViewModel)
        {
            // SingleOrDefault picks the Tags window that is active. If none is active, the main
            // window becomes the owner.
            Window parentWindow = Application.Current.Windows.OfType<TagsWindow>().SingleOrDefault(t => t.IsActive);
            if (parentWindow == null)
            {
                parentWindow = Application.Current.MainWindow;
            }

            TagsResultsDialog window = _commonWindowManager.CreateWindow<TagsResultsDialog>(tagsResultsDialogViewModel);
            window.Owner = parentWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _modalDialogService.ShowModalDialog(window);
            // The answer is read from the view model's Proceed flag after the modal call, not from
            // the dialog result.
            return tagsResultsDialogViewModel.Proceed;
        }

        public bool ShowCertificateWarningDialog(CertificateWarningDialogViewModel certificateWarningDialogViewModel)
        {
            // No owner is set, so the dialog centers on the screen. A null dialog result counts as
            // false, and any exception while creating or showing the dialog is logged and also
            // returns false.
            try
            {
                var dialog = new CertificateWarningDialog(certificateWarningDialogViewModel);
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dialog.DataContext = certificateWarningDialogViewModel;
                return _modalDialogService.ShowModalDialog(dialog).GetValueOrDefault();
            }
            catch (Exception exception)
            {
                Log.DebugException(exception);
            }
            return false;
        }

        public void ShowStartExportDialog(StartExportDialogViewModel viewModel, Window ownerWindow = null)
        {
            //To get owner, find Export screen if open, otherwise the active tab window.
            if (ownerWindow == null)
            {
                // An open export archive window wins even when a tab window is active. For
                // example, with the archive open and tab window B active, the archive becomes the
                // owner. With neither open the owner stays null and the dialog centers on the
                // screen.
                ownerWindow = (Window)Application.Current.Windows.OfType<ExportArchiveWindow>().FirstOrDefault() ?? Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().FirstOrDefault(tw => tw.IsActive);
            }

            var view = new StartExportDialog();
            view.Owner = ownerWindow;
            view.WindowStartupLocation = ownerWindow != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            view.DataContext = viewModel;
            _windowZIndexComponent.MonitorWindowZIndexChanges(view);
            
            _modalDialogService.ShowModalDialog(view);
        }

        public void ShowCustomQuickExportDialog(CustomQuickExportDialogViewModel viewModel, Window ownerWindow = null)
        {
            //To get owner, find the active tab window.
            if (ownerWindow == null)
            {
                // Only the active tab window is considered here; no export archive lookup is done,
                // and startup is CenterOwner whether or not an owner was found.
                ownerWindow = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(t => t.IsActive);
            }

            var view = new CustomQuickExportDialog();
            view.Owner = ownerWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.DataContext = viewModel;
            _windowZIndexComponent.MonitorWindowZIndexChanges(view);
            
            _modalDialogService.ShowModalDialog(view);
        }

        public void ShowExportsTrashBinWindow()
        {
            // The trash bin is shown only as a child of an open export archive window. If no
            // archive window is open, the call does nothing.
            var exportArchiveWindow = Application.Current.Windows.OfType<ExportArchiveWindow>().SingleOrDefault();
            if (exportArchiveWindow != null)
            {
                var viewExportTrashBinWindow = new ExportsTrashBinWindow();
                viewExportTrashBinWindow.Owner = exportArchiveWindow;
                viewExportTrashBinWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
                viewExportTrashBinWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                _windowZIndexComponent.MonitorWindowZIndexChanges(viewExportTrashBinWindow);

                _modalDialogService.ShowModalDialog(viewExportTrashBinWindow);
            }
        }

        public void ShowExportArchiveWindow()
        {
            // An open archive window is brought to the front instead of opening a second one.
            var exportArchiveWindow = Application.Current.Windows.OfType<ExportArchiveWindow>().SingleOrDefault();
            if (null != exportArchiveWindow)
            {
                BringWindowToFront(exportArchiveWindow);
                return;
            }

            // This call relies on the default of true, so outside shared display mode the owner is
            // the visible prime window or null.
            var window = GetPrimeOrTabWindow();

            var viewExportArchiveWindow = new ExportArchiveWindow();
            viewExportArchiveWindow.Owner = window;
            viewExportArchiveWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            viewExportArchiveWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _windowZIndexComponent.MonitorWindowZIndexChanges(viewExportArchiveWindow);

            viewExportArchiveWindow.Show();
        }

        private void BringWindowToFront(Window window)
        {
            // Restores a minimized window first, because activating a minimized window does not
            // show it.
            if (WindowState.Minimized == window.WindowState)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
            // Turning Topmost on and then straight off raises the window above other windows
            // without leaving it pinned on top.
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }

        private Window GetPrimeOrTabWindow(bool sharedDisplayModeOnly = true)
        {
            Window window = null;
            try
            {
                // The visible prime window is looked up first. Only in shared display mode, or
                // when called with false, does the method fall back to a tab window: first one
                // docked to a prime position, then the active one, then a visible one. For
                // example, in shared display mode with the prime window hidden, one tab window
                // docked and another active, the docked one is returned.
                window = Application.Current.Windows.OfType<PrimeWindow>().SingleOrDefault(t => t.Visibility == Visibility.Visible);

                if (sharedDisplayModeOnly && !IsSharedDisplayModeHack())
                {
                    return window;
                }

                if (window == null)
                {
                    window = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(w => w.PrimeDockPosition != PrimeDockPosition.Default);
                }

                if (window == null)
                {
                    window = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(t => t.IsActive);
                }

                if (window == null)
                {
                    window = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(t => t.Visibility == Visibility.Visible);
                }
            }
            catch (Exception)
            {
            }
            return window;
        }

        public AlertsBannerWindow NewAlertsBannerWindow(AlertsViewMode viewMode)
        {
            var window = new AlertsBannerWindow(viewMode);
            // Each banner view mode has its own title and its own pair of stored coordinates: the
            // "1" settings belong to the acknowledgable banner and the "2" settings to the
            // dismissable one.
            window.Title = viewMode == AlertsViewMode.ACKNOWLEDGABLE_BANNER_WINDOW ? 
                PhoenixStrings.AcknowledgableAlertsBannerWindowTitle : PhoenixStrings.DismissableAlertsBannerWindowTitle;

            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            // On close, the last position is stored for the two banner modes. Other modes store no
            // coordinates but still call Save.
            window.Closed += (s, e) =>
            {
                if (viewMode == AlertsViewMode.ACKNOWLEDGABLE_BANNER_WINDOW)
                {
                    Settings.Default.AlertsBannerWindow1Top = window.Top;
                    Settings.Default.AlertsBannerWindow1Left = window.Left;
                }
                else if (viewMode == AlertsViewMode.DISMISSABLE_BANNER_WINDOW)
                {
                    Settings.Default.AlertsBannerWindow2Top = window.Top;
                    Settings.Default.AlertsBannerWindow2Left = window.Left;
                }
                Settings.Default.Save();
            };

            // int.MinValue in both Top and Left marks that no position is stored. A view mode
            // other than the two banner modes keeps these starting values and is therefore always
            // centered.
            double previousPositionTop = int.MinValue;
            double previousPositionLeft = int.MinValue;
            if (viewMode == AlertsViewMode.ACKNOWLEDGABLE_BANNER_WINDOW)
            {
                previousPositionTop = Settings.Default.AlertsBannerWindow1Top;
                previousPositionLeft = Settings.Default.AlertsBannerWindow1Left;
            }
            else if (viewMode == AlertsViewMode.DISMISSABLE_BANNER_WINDOW)
            {
                previousPositionTop = Settings.Default.AlertsBannerWindow2Top;
                previousPositionLeft = Settings.Default.AlertsBannerWindow2Left;
            }

            // Both values must equal the marker for the window to be centered. For example, a
            // stored Top of 120 with Left at int.MinValue is not the marker, so the window is
            // moved to Left int.MinValue, Top 120.
            if (previousPositionTop == int.MinValue && previousPositionLeft == int.MinValue)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                CommonGlobalWindowManager.MoveAndResizeWindow(window, previousPositionLeft, previousPositionTop);
            }

            _windowZIndexComponent.MonitorWindowZIndexChanges(window);
            
            // No owner is set, so the banner stays independent of the prime and tab windows.
            window.Show();

            return window;
        }

        public void ShowAddPresetWindow(AddPresetWindowViewModel addPresetWindowViewModel)
        {
            // The owner is the tab window holding the active tab, or null if no opened tab window
            // holds it.
            var window = GetParentWindowOfActiveTab();

            var newWindow = new AddPresetWindow();
            newWindow.DataContext = addPresetWindowViewModel;
            newWindow.Owner = window;
            newWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            newWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _windowZIndexComponent.MonitorWindowZIndexChanges(newWindow);

            _modalDialogService.ShowModalDialog(newWindow);
        }

        private Window GetParentWindowOfActiveTab()
        {
            // Scans the opened tab windows in order and returns the first one whose
            // TabWindowViewModel's tab collection contains the active tab view model. Windows
            // whose DataContext is not a TabWindowViewModel are skipped, and null is returned if
            // none matches.
            var openedTabWindows = _windowComponent.GetOpenedWindows<Dranetia.Phoenix.UI.Tab.TabWindow>();

            // Parent window is the window containing the active tab
            var activeTabViewModel = _workspaceManager.Value.GetActiveTabViewModel();
            Window window = null;
            foreach (var openWindow in openedTabWindows)
            {
                var viewModel = openWindow?.DataContext as TabWindowViewModel;
                if ((viewModel != null) && viewModel.TabCVM.TabViewModels.Contains(activeTabViewModel))
                {
                    window = openWindow;
                    break;
                }
            }

            return window;
        }

        public Window ShowSavedViewLauncherWindow(SavedViewLauncherPosition savedViewLauncherPosition)
        {
            Window parentWindow = null;

            // For the PRIME position the parent is the single prime window, or else a tab window
            // docked to a prime position. For any other position it is the active tab window.
            if (SavedViewLauncherPosition.PRIME == savedViewLauncherPosition)
            {
                parentWindow = Application.Current.Windows.OfType<PrimeWindow>().SingleOrDefault();
                if (parentWindow == null)
                {
                    parentWindow = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(w => w.PrimeDockPosition != PrimeDockPosition.Default);
                }
            }
            else
            {
                parentWindow = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(t => t.IsActive);
            } 

            //Allow for 1 instance of window type
            var savedViewWindowType = typeof(SavedViewLauncherWindow);
            // Only one launcher is allowed. An existing one is moved under the newly chosen parent
            // when that parent differs and is not null, then activated and returned.
            Window window = _stateInfo.Windows.Select(kvp => kvp.Key).FirstOrDefault(w => (w.GetType() == savedViewWindowType)) as SavedViewLauncherWindow;

            if (window != null)
            {
                if (parentWindow != null && parentWindow != window.Owner)
                {
                    window.Owner = parentWindow;
                }

                window.Activate();
                return window;
            }

            var viewModel = new SavedViewLauncherWindow();
             viewModel.Owner = parentWindow;
            // Without a parent the new launcher centers on the screen.
            viewModel.WindowStartupLocation = parentWindow != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            var newWindow = viewModel;
            newWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(newWindow);

            newWindow.Show();

            return newWindow;
        }

        public void ShowUserPreferencesWindow(UserPreferencesWindowViewModel userPreferencesViewModel)
        {
            // Only one preferences window is kept. An open one is brought to the front, and the
            // view model passed to this call is not applied to it.
            var userPreferencesWin = Application.Current.Windows.OfType<UserPreferencesWindow>().SingleOrDefault();
            if (null != userPreferencesWin)
            {
                BringWindowToFront(userPreferencesWin);
                return;
            }

            var window = GetPrimeOrTabWindow();
            var newWindow = new UserPreferencesWindow();
            newWindow.DataContext = userPreferencesViewModel;
            newWindow.Owner = window;
            newWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            // When GetPrimeOrTabWindow finds no owner, the window centers on the screen instead of
            // on an owner.
            newWindow.WindowStartupLocation = window != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            _windowZIndexComponent.MonitorWindowZIndexChanges(newWindow);

            newWindow.Show();
        }

        public void ShowConfigureWorkstationWindow(ConfigureWorkstationWindowViewModel configureWorkstationWindowViewModel, bool modal = true)
        {
            var parentWindow = GetPrimeOrTabWindow();

            var configureWorkstationWindow = new ConfigureWorkstationWindow();
            configureWorkstationWindow.Owner = parentWindow;
            configureWorkstationWindow.DataContext = configureWorkstationWindowViewModel;
            // ForceTopMost is cleared so the window is not held above other windows.
            configureWorkstationWindow.ForceTopMost = false;

            // The modal flag decides whether the window goes through the modal dialog service or
            // is shown modeless with Show, in which case the call returns straight away.
            if (modal)
            {
                _modalDialogService.ShowModalDialog(configureWorkstationWindow);
            }
            else
            {
                configureWorkstationWindow.Show();
            }
        }

        public bool? ShowConfigureSystemConnectionWindow(ConfigureSystemConnectionWindowViewModel configureSiteConnectionWindowViewModel, Window parentWindow = null)
        {
            // These dialogs share one pattern: the owner defaults to GetPrimeOrTabWindow, the view
            // model becomes the DataContext, the close and z-order hooks are attached, and the
            // modal service's result is returned unchanged, including null.
            if (parentWindow == null)
            {
                parentWindow = GetPrimeOrTabWindow();
            }

            var window = new ConfigureSystemConnectionWindow();
            window.Owner = parentWindow;
            window.DataContext = configureSiteConnectionWindowViewModel;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            return _modalDialogService.ShowModalDialog(window);
        }

        public bool? ShowExportSiteListWindow(ExportSystemListWindowViewModel exportSiteListWindowViewModel, Window parentWindow = null)
        {
            if (parentWindow == null)
            {
                parentWindow = GetPrimeOrTabWindow();
            }

            var window = new ExportSystemListWindow();
            window.Owner = parentWindow;
            window.DataContext = exportSiteListWindowViewModel;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            return _modalDialogService.ShowModalDialog(window);
        }

        public bool ShowImportSiteListWindow(ImportSystemListWindowViewModel importSiteListWindowViewModel, Window parentWindow = null)
        {
            if (parentWindow == null)
            {
                parentWindow = GetPrimeOrTabWindow();
            }

            var window = new ImportSystemListWindow();
            window.Owner = parentWindow;
            window.DataContext = importSiteListWindowViewModel;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            _modalDialogService.ShowModalDialog(window);
            // Unlike the neighbouring dialogs, this returns the window's own DialogResult after
            // the modal call, with null read as false.
            return window.DialogResult.GetValueOrDefault();
        }

        public bool? ShowAddCustomFieldWindow(AddCustomFieldWindowViewModel addCustomFieldWindowViewModel, Window parentWindow = null)
        {
            if (parentWindow == null)
            {
                parentWindow = GetPrimeOrTabWindow();
            }

            var window = new AddCustomFieldWindow();
            window.Owner = parentWindow;
            window.DataContext = addCustomFieldWindowViewModel;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            return _modalDialogService.ShowModalDialog(window);
        }

        public bool? ShowSystemLimitWarningWindow(SystemLimitWarningWindowViewModel systemLimitWarningWindowViewModel, Window parentWindow = null)
        {
            if (parentWindow == null)
            {
                parentWindow = GetPrimeOrTabWindow();
            }

            var window = new SystemLimitWarningWindow();
            window.Owner = parentWindow;
            window.DataContext = systemLimitWarningWindowViewModel;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            return _modalDialogService.ShowModalDialog(window);
        }

        public bool? ShowLocalAdminLoginDialog()
        {
            // Neither credential dialog gets an owner or z-order monitoring; the modal service's
            // result is returned unchanged.
            var window = new AdminLoginWindow();
            return _modalDialogService.ShowModalDialog(window);
        }

        public bool? ShowUserCredentialsDialog(UserCredentialsWindowViewModel userCredentialsWindowViewModel)
        {
            var window = new UserCredentialsWindow();
            window.DataContext = userCredentialsWindowViewModel;
            return _modalDialogService.ShowModalDialog(window);
        }

        public void ShowMonitorConfigurationWindow(MonitorConfigurationWindowViewModel monitorConfigurationViewModel)
        {
            var view = new MonitorConfigurationWindow();
            view.DataContext = monitorConfigurationViewModel;

            // The monitor configuration window must be centered on the Login window
            // which can be the high visiblity dialog or the MainWindow.
            Window login = Application.Current.Windows.OfType<HighVisibilityDialog>().FirstOrDefault();
            // If no high visibility dialog is open, the main window is used as the owner.
            view.Owner = login ?? Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            view.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(view);
            _modalDialogService.ShowModalDialog(view);
        }

        public void ShowChangePasswordWindow(ChangePasswordWindowViewModel changePasswordViewModel)
        {
            // The owner is chosen by falling through: an open preferences window, then the first
            // of the window component's sorted windows, then an open configure workstation window
            // or the main window.
            Window parentWindow = Application.Current.Windows.OfType<UserPreferencesWindow>().FirstOrDefault();
            if (parentWindow == null)
            {
                parentWindow = _windowComponent.GetSortedWindows().FirstOrDefault();
            }
            if (parentWindow == null)
            {
                // Choose the configure workstation or main window if configure never opened
                parentWindow = Application.Current.Windows.OfType<ConfigureWorkstationWindow>().FirstOrDefault() as Window ?? Application.Current.MainWindow;
            }
            // Fall back to being certain we have an open window ... in case configure workstation was closed
            if (!(parentWindow.IsVisible))
            {
                parentWindow = Application.Current.Windows.OfType<TabWindow>().FirstOrDefault();
            }
            // If the fallback tab window is missing or hidden, the main window is used, whatever
            // its visibility.
            if (parentWindow == null || !parentWindow.IsVisible)
            {
                parentWindow = Application.Current.MainWindow;
            }

            var window = new ChangePasswordWindow();
            window.DataContext = changePasswordViewModel;
            window.Owner = parentWindow;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);
            _modalDialogService.ShowModalDialog(window);
        }

        public LoginWindow NewLoginWindow()
        {
            // Only one login window is allowed. An existing one is logged as a warning and
            // returned unchanged, without being activated.
            var openedLoginWindows = _windowComponent.GetOpenedWindows<LoginWindow>();
            var existingLoginWindow = openedLoginWindows.FirstOrDefault();
            if (existingLoginWindow != null)
            {
                Log.Warn("Login window not created because an instance already exists.");

                return existingLoginWindow;
            }

            var window = new LoginWindow();

            window.Owner = Application.Current.MainWindow;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            // The position is saved on close and reused the next time a login window is created.
            // Stored Top and Left both equal to int.MinValue mean no saved position, so the window
            // is centered on the screen.
            window.Closed += (s, e) =>
            {
                Settings.Default.LoginWindowTop = window.Top;
                Settings.Default.LoginWindowLeft = window.Left;
                Settings.Default.Save();
            };

            var previousPositionTop = Settings.Default.LoginWindowTop;
            var previousPositionLeft = Settings.Default.LoginWindowLeft;

            if (previousPositionTop == int.MinValue && previousPositionLeft == int.MinValue)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                CommonGlobalWindowManager.MoveAndResizeWindow(window, previousPositionLeft, previousPositionTop);
            }

            window.Show();

            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            return window;
        }

        public void ShowTabSaveAsWindow(TabSaveAsWindowViewModel tabSaveAsWindowViewModel, Window ownerWindow)
        {
            // No owner lookup is done here; the caller chooses the owner.
            var saveAsWindow = new TabSaveAsWindow();
            saveAsWindow.DataContext = tabSaveAsWindowViewModel;
            saveAsWindow.Owner = ownerWindow;
            saveAsWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            saveAsWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _windowZIndexComponent.MonitorWindowZIndexChanges(saveAsWindow);

            _modalDialogService.ShowModalDialog(saveAsWindow);
        }

        public void ShowCustomShortcutsWindow()
        {
            // The dialog is owned by the single prime window if one exists, but it centers on the
            // screen rather than on that window.
            var primeWindow = Application.Current.Windows.OfType<PrimeWindow>().SingleOrDefault();

            var newWindow = new CustomShortcutsWindow();
            newWindow.Owner = primeWindow;
            newWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            newWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _windowZIndexComponent.MonitorWindowZIndexChanges(newWindow);

            _modalDialogService.ShowModalDialog(newWindow);
        }

        public void ShowSavePresetWindow(SavePresetWindowViewModel savePresetViewModel)
        {
            // The owner is the currently active tab window, looked up again on each call, or null
            // if no tab window is active.
            var tabWindow = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(t => t.IsActive);

            var newWindow = new SavePresetWindow();
            newWindow.DataContext = savePresetViewModel;
            newWindow.Owner = tabWindow;
            newWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            newWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _windowZIndexComponent.MonitorWindowZIndexChanges(newWindow);

            _modalDialogService.ShowModalDialog(newWindow);
        }

        public void ShowAboutWindow()
        {
            var newWindow = new AboutWindow();
            newWindow.Owner = null;  // detach from any window so that the last opened item is not parent
            newWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(newWindow);

            _modalDialogService.ShowModalDialog(newWindow);
        }

        public void ShowEventViewerNotFoundDialog()
        {
            // A single OK button dialog shown through the confirmation dialog component rather
            // than the modal service.
            var viewModel = new ConfirmationDialogViewModel(
                PhoenixStrings.EventViewerNotFoundDialogTitle,
                PhoenixStrings.EventViewerNotFoundDialogText,
                new DialogButtonModel[]
                {
                    new DialogButtonDefaultCancel(PhoenixStrings.OkButton)
                });

            _confirmationDialogComponent.ShowConfirmationDialog(viewModel);
        }

        public void ShowServerErrorDialog()
        {
            // The logoff request is sent over the messenger before the dialog is built, so it does
            // not depend on how the user answers the dialog.
            Messenger.Default.Send(new RequestUserLogoffMessage(false));
            var viewModel = new ConfirmationDialogViewModel(
                PhoenixStrings.ServerErrorDialogTitle,
                PhoenixStrings.ServerErrorDialogText,
                new DialogButtonModel[]
                {
                    new DialogButtonModel(PhoenixStrings.ServerErrorButtonText, null, null, false, false)
                });

            _confirmationDialogComponent.ShowConfirmationDialog(viewModel);
        }

        public void ShowUserSessionErrorDialog(SerenitySessionExpiredMessage message = null)
        {
            string host = string.Empty;

            // With multiple sites and a message, the text names the site whose Address equals
            // message.Host, followed by the error text, and no logoff is requested. In single-site
            // mode, or without a message, logoff is requested and only the plain error text is
            // shown.
            if (_loginManager.Value.ConfigurationModel.UseMultipleSites && (message != null))
            {
                host = AllSites.FirstOrDefault(s => s.Address == message.Host).NameWithHeader() + PhoenixStrings.UserSessionErrorDialogText;
            }
            else
            {
                Messenger.Default.Send(new RequestUserLogoffMessage(false));
                host = PhoenixStrings.UserSessionErrorDialogText;
            }

            var viewModel = new ConfirmationDialogViewModel(
                PhoenixStrings.UserSessionErrorDialogTitle,
               host, 
                new DialogButtonModel[]
                {
                    new DialogButtonDefaultCancel(PhoenixStrings.OkButton)
                });

            _confirmationDialogComponent.ShowConfirmationDialog(viewModel);
        }

        public void ShowSharedDisplaySettingsDialog()
        {
            var parent = Application.Current.MainWindow;
            var view = new SharedDisplaySettingsDialog();
            view.Owner = parent;
            view.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(view);

            _modalDialogService.ShowModalDialog(view);
        }

        public PrimeWindow NewPrimeWindow(Point? windowPosition, double? height)
        {
            // Prime and tab window creation are passed straight to their own components, with
            // nothing added around them.
            return _primeWindowComponent.NewPrimeWindow(windowPosition, height);
        }

        public PrimeWindow UpdatePrimeWindowLocation(WindowContext windowContext)
        {
            return _primeWindowComponent.UpdatePrimeWindowLocation(windowContext);
        }

        public Dranetia.Phoenix.UI.Tab.TabWindow NewTabWindow<TViewModel>(WindowContext windowContext, bool show)
            where TViewModel : SeViewModelBase
        {
            return _tabWindowComponent.NewTabWindow<TViewModel>(windowContext, show);
        }

        public void ShowErrorDialog(ErrorDialogViewModel viewModel)
        {
            // Close any open update progress dialog first
            if (_stateInfo.UpdateProgressDialog != null)
            {
                _stateInfo.UpdateProgressDialog.Close();
                // Clearing the shared reference stops a later call from closing the same dialog
                // again.
                _stateInfo.UpdateProgressDialog = null;
            }

            _commonWindowManager.ShowErrorDialog(viewModel);
        }

        public SelectEventWindowViewModel ShowSelectEventWindow(IList<SituationModel> selectedSituations = null)
        {
            // An open select-event window is raised and its view model returned; the
            // selectedSituations passed to this call are not applied to it.
            var existing = Application.Current.Windows.OfType<SelectEventWindow>().SingleOrDefault();
            if (existing != null)
            {
                if (WindowState.Minimized == existing.WindowState)
                {
                    existing.WindowState = WindowState.Normal;
                }
                existing.Activate();
                existing.Topmost = true;
                existing.Topmost = false;
                existing.Focus();
                return existing.DataContext as SelectEventWindowViewModel;
            }

            var tabWin = Application.Current.Windows.OfType<Dranetia.Phoenix.UI.Tab.TabWindow>().SingleOrDefault(t => t.IsActive);
            var window = new SelectEventWindow();
            window.Owner = tabWin;
            window.Closed += _windowEventsComponent.ChildWindow_Closed;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            // The view model comes from the window's own DataContext. If it is null, the selection
            // step is skipped and null is returned after the dialog closes.
            var viewModel = window.DataContext as SelectEventWindowViewModel;
            if (viewModel != null && selectedSituations != null)
            {
                viewModel.SelectItems(selectedSituations);
            }

            _modalDialogService.ShowModalDialog(window);
            // The view model is returned after the modal call, so it holds the state the dialog
            // left behind.
            return viewModel;
        }

        private bool IsSharedDisplayModeHack()
        {
            // Returns false whenever the common window manager does not also implement
            // IGlobalWindowManager; otherwise its IsSharedDisplayMode flag decides.
            return _commonWindowManager is IGlobalWindowManager && ((IGlobalWindowManager)_commonWindowManager).IsSharedDisplayMode;
        }

        public void ShowAddNewClipDialog(AddNewClipDialogViewModel viewModel, Window ownerWindow = null)
        {
            //To get owner, find the active tab window
            if (ownerWindow == null)
            {
                ownerWindow = Application.Current.Windows.OfType<TabWindow>().SingleOrDefault(t => t.IsActive);
            }

            var view = new AddNewClipDialog();
            view.Owner = ownerWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.DataContext = viewModel;
            _windowZIndexComponent.MonitorWindowZIndexChanges(view);

            _modalDialogService.ShowModalDialog(view);
        }

        public bool ShowAddFolderTagDialog(AddFolderTagDialogViewModel viewModel, Window ownerWindow = null)
        {
            // To get owner, find the open Tags Window
            if (ownerWindow == null)
            {
                // The owner is the visible Tags window. The result comes from the view model's
                // TagAdded flag after the dialog closes, not from the dialog result.
                ownerWindow = Application.Current.Windows.OfType<TagsWindow>().SingleOrDefault(t => t.IsVisible);
            }

            var view = new AddFolderTagDialog();
            view.Owner = ownerWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.DataContext = viewModel;
            _windowZIndexComponent.MonitorWindowZIndexChanges(view);

            _modalDialogService.ShowModalDialog(view);

            return viewModel.TagAdded;
        }

        public bool ShowEditFolderTagDialog(EditFolderTagDialogViewModel viewModel, Window ownerWindow = null)
        {
            // To get owner, find the open Tags Window
            if (ownerWindow == null)
            {
                // The owner is the visible Tags window. The result comes from the view model's
                // TagUpdated flag after the dialog closes.
                ownerWindow = Application.Current.Windows.OfType<TagsWindow>().SingleOrDefault(t => t.IsVisible);
            }

            var view = new EditFolderTagDialog();
            view.Owner = ownerWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.DataContext = viewModel;
            _windowZIndexComponent.MonitorWindowZIndexChanges(view);

            _modalDialogService.ShowModalDialog(view);

            return viewModel.TagUpdated;
        }

        public bool ShowExpirationWarningDialog(IList<LicenseExpirationModel> licenseExpirations, bool showSystemNames, ExpirationWarningDialogType dialogType, bool allowDismissing, bool allowSnoozing)
        {
            // The dialog view model stores the options returned from the dialog; grab the information from there
            ExpirationWarningDialogViewModel dialogViewModel;

            // SupMsa and EvalFeature each have their own strings, and any other dialog type uses
            // the feature strings. Only the SupMsa texts change with showSystemNames, although
            // every branch passes showSystemNames to the view model.
            if (dialogType == ExpirationWarningDialogType.SupMsa)
            {
                var dialogMessage = showSystemNames
                    ? PhoenixStrings.ExpirationWarningMessageSupMsa
                    : PhoenixStrings.ExpirationWarningMessageSup;
                var dialogImplications = showSystemNames
                    ? PhoenixStrings.ExpirationImplicationsMessageSupMsa
                    : PhoenixStrings.ExpirationImplicationsMessageSup;

                // Dismissing is disabled for SUP & MSA messages
                allowDismissing = false;

                dialogViewModel = new ExpirationWarningDialogViewModel(
                    dialogMessage,
                    dialogImplications,
                    licenseExpirations,
                    showSystemNames,
                    allowDismissing,
                    allowSnoozing);
            }
            else if (dialogType == ExpirationWarningDialogType.EvalFeature)
            {
                dialogViewModel = new ExpirationWarningDialogViewModel(
                    PhoenixStrings.ExpirationWarningMessageEval,
                    PhoenixStrings.ExpirationImplicationsMessageEval,
                    licenseExpirations,
                    showSystemNames,
                    allowDismissing,
                    allowSnoozing);
            }
            else
            {
                dialogViewModel = new ExpirationWarningDialogViewModel(
                    PhoenixStrings.ExpirationWarningMessageFeature,
                    PhoenixStrings.ExpirationImplicationsMessageFeature,
                    licenseExpirations,
                    showSystemNames,
                    allowDismissing,
                    allowSnoozing);
            }

            ShowDialog<ExpirationWarningDialog>(dialogViewModel);
            // Returns whether the user snoozed, read from the view model after the dialog closes;
            // the dialog result itself is not used.
            return dialogViewModel.IsSnoozed;
        }

        private bool? ShowDialog<T>(CommonViewModelBase viewModel)
            where T : Window
        {
            // Builds the window through the common window manager with the given view model, then
            // shows it modally with z-order monitoring. No owner or close handler is set here.
            var window = _commonWindowManager.CreateWindow<T>(viewModel);

            return ShowDialog(window);
        }

        private bool? ShowDialog(Window window)
        {
            _windowZIndexComponent.MonitorWindowZIndexChanges(window);

            return _modalDialogService.ShowModalDialog(window);
        }



        public void ShowEventViewerWindow()
        {
            // Only one event viewer is kept: an open one is raised, otherwise a new one is owned
            // by whatever GetPrimeOrTabWindow returns.
            var eventWindow = Application.Current.Windows.OfType<EventViewerWindow>().SingleOrDefault();
            if (null != eventWindow)
            {
                BringWindowToFront(eventWindow);
                return;
            }

            var window = GetPrimeOrTabWindow();

            eventWindow = new EventViewerWindow();
            eventWindow.Owner = window;
            eventWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(eventWindow);

            eventWindow.Show();
        }

        public void LaunchSystemsListWindow(SystemsListViewModel viewModel)
        {
            // An open systems list window is raised rather than duplicated. A new one is shown
            // modeless with UseModalEditMode turned off.
            var systemsListWindow = Application.Current.Windows.OfType<EnhancedSystemsListWindow>().SingleOrDefault();
            if (null != systemsListWindow)
            {
                BringWindowToFront(systemsListWindow);
                return;
            }

            var window = GetPrimeOrTabWindow();

            systemsListWindow = new EnhancedSystemsListWindow();
            systemsListWindow.DataContext = viewModel;
            systemsListWindow.Owner = window;
            systemsListWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(systemsListWindow);

            viewModel.UseModalEditMode = false;
            systemsListWindow.Show();
            systemsListWindow.Closed -= _windowEventsComponent.ChildWindow_Closed;
        }

        public bool ShowEditSystemsListWindow(SystemsListViewModel viewModel)
        {
            var systemsListWindow = Application.Current.Windows.OfType<EnhancedSystemsListWindow>().SingleOrDefault();
            // Any open systems list window is closed first and the view model is put into edit
            // mode, so the modal window opens in editing. Without an open window, IsInEditMode
            // keeps whatever value the caller set.
            if (null != systemsListWindow)
            {
                systemsListWindow.Close();
                systemsListWindow.Closed -= _windowEventsComponent.ChildWindow_Closed;
                viewModel.IsInEditMode = true;
            }

            // Using the UseModalEditMode allows the lazy load to NOT close the window and display the Prime Dialog instead.
            viewModel.UseModalEditMode = true;

            var window = GetPrimeOrTabWindow();

            systemsListWindow = new EnhancedSystemsListWindow();
            systemsListWindow.DataContext = viewModel;
            systemsListWindow.Owner = window;
            systemsListWindow.Closed += _windowEventsComponent.ChildWindow_Closed;
            _windowZIndexComponent.MonitorWindowZIndexChanges(systemsListWindow);

            // The modal result, with null read as false, is kept so the Closed handler can be
            // detached before returning it.
            bool result = _modalDialogService.ShowModalDialog(systemsListWindow).GetValueOrDefault();
            systemsListWindow.Closed -= _windowEventsComponent.ChildWindow_Closed;
            return result;
        }

        public bool ShowAudioLockFailureDialog(IEditBookmarkView editBookmarkView, SaveBookmarkResultType? saveResult)
        {
            bool showSimpleLockDialog = true;

            try
            {
                // The message defaults to the generic lock failure text and is replaced only for
                // the other-user and lock-not-supported results; a null saveResult keeps the
                // default.
                string message = PhoenixStrings.BookmarkLockAudioFailed;
                if (saveResult.HasValue)
                {
                    if (saveResult.Value == SaveBookmarkResultType.UnableToLockAudioOtherUser)
                    {
                        message = PhoenixStrings.BookmarkAudioLockNotProcessable;
                    }
                    else if (saveResult.Value == SaveBookmarkResultType.LockNotSupportedPleaseUnlock)
                    {
                        message = PhoenixStrings.BookmarkLockNotSupported;
                    }
                }

                var vm = new AudioLockFailureViewModel(editBookmarkView.EditBookmark, message);
                var view = new AudioLockFailureView();
                view.DataContext = vm;

                // The failure view is topmost. EditBookmarkStaysOpen is raised only while it runs,
                // and the finally block lowers it again even if building or showing the dialog
                // throws.
                view.Topmost = true;
                Window edit = view;
                editBookmarkView.EditBookmarkStaysOpen = true;
                vm.SaveIsChecked = true;
                // A null modal result gives true. After an exception the value keeps its initial
                // true, so callers fall back to the simple lock dialog.
                showSimpleLockDialog = _modalDialogService.ShowModalDialog(edit) ?? true;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                editBookmarkView.EditBookmarkStaysOpen = false;
            }

            return showSimpleLockDialog;
        }
    }
}
