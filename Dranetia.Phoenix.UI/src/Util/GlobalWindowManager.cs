/*
 * Routes window and dialog requests for the client to injected components: the custom UI
 * component, the window component, the confirmation dialog component, the common window manager,
 * the modal dialog service, the application lifecycle and the user session. Most public methods
 * forward their arguments directly. The class has its own logic in a few places: finding the
 * active tab container, gathering cell view models from the active tabs of open tab windows,
 * clearing a data context through a visual tree, and keeping one progress dialog open across
 * system update messages. Shared state lives in the injected WindowManagerStateInfo, which holds
 * the shared display flag, the prime view and view model, a map from registered windows to z-index
 * values, and the update progress dialog. The constructor registers the messenger handlers, so
 * messages are handled from the moment an instance exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Shared;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Core.Components;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity;
using Dranetia.Serenity.Interfaces.Custom;
using Size = System.Windows.Size;
using Dranetia.Phoenix.Common.Messages;

namespace Dranetia.Phoenix.UI.Util
{
   /// <summary>
   /// Coordinates behavior between various windows in the Phoenix client.
   /// </summary>
   public class GlobalWindowManager : IGlobalWindowManager, Dranetia.Phoenix.UI.Tucson.Core.IWindowManager, ICommonGlobalWindowManager
   {
      /// <summary>
      /// Cached workspace manager, null until the WorkspaceManager property first resolves it.
      /// </summary>
      private IWorkspaceManager _workspaceManager;

      /// <summary>
      /// State object kept outside this instance: shared display flag, prime view and view model,
      /// the Windows map from each registered window to its z-index, and the single update progress
      /// dialog.
      /// </summary>
      private readonly WindowManagerStateInfo _stateInfo;
      private readonly IConfirmationDialogComponent _confirmationDialogComponent;
      private readonly IWindowComponent _windowComponent;
      private readonly IApplicationLifecycle _appLifecycleComponent;
      private readonly ICustomUiComponent _customUiComponent;
      private readonly IUserSession _userSessionComponent;
      private readonly ICommonGlobalWindowManager _commonWindowManager;
      /// <summary>
      /// Lazy so the view model factory is resolved only when a method first reads Value, not at
      /// construction.
      /// </summary>
      private readonly Lazy<IViewModelFactory> _viewModelFactoryProvider;
      private readonly IDispatcher _dispatcher;
      private readonly IMessenger _messenger;
      private readonly IModalDialogService _modalDialogService;

      /// <summary>
      /// Reads and writes go straight to the injected state object, so the flag is not stored on
      /// this instance.
      /// </summary>
      public bool IsSharedDisplayMode
      {
         get => _stateInfo.IsSharedDisplayMode;
         set
         {
            _stateInfo.IsSharedDisplayMode = value;
         }
      }
      public string WorkstationName { get; set; }
      public string SharedDisplayNumber { get; set; }
      /// <summary>
      /// PrimeView and PrimeViewModel are read from the state object on each access, so they
      /// reflect whatever was last stored there.
      /// </summary>
      public PrimeView PrimeView => _stateInfo.PrimeView;
      public PrimeViewModel PrimeViewModel => _stateInfo.PrimeViewModel;

      /// <summary>
      /// Stores every dependency and then registers the three messenger handlers with this instance
      /// as recipient, so the handlers run only after all fields are set.
      /// </summary>
      public GlobalWindowManager(WindowManagerStateInfo stateInfo,
                                 IDispatcher dispatcher,
                                 IConfirmationDialogComponent confirmationDialogComponent,
                                 IWindowComponent windowComponent,
                                 IApplicationLifecycle appLifecycleComponent,
                                 ICustomUiComponent customUiComponent,
                                 IUserSession userSessionComponent,
                                 ICommonGlobalWindowManager commonWindowManager,
                                 Lazy<IViewModelFactory> viewModelFactoryProvider,
                                 IMessenger messenger,
                                 IModalDialogService modalDialogService)
      {
         _dispatcher = dispatcher;
         _stateInfo = stateInfo;
         _confirmationDialogComponent = confirmationDialogComponent;
         _windowComponent = windowComponent;
         _appLifecycleComponent = appLifecycleComponent;
         _customUiComponent = customUiComponent;
         _userSessionComponent = userSessionComponent;
         _commonWindowManager = commonWindowManager;
         _viewModelFactoryProvider = viewModelFactoryProvider;
         _messenger = messenger;
         _modalDialogService = modalDialogService;
         // The handler is an async lambda passed where an action is expected, so the messenger
         // returns without waiting for UserLoggedIn to finish.
         _messenger.Register<UserLoginMessage>(this, async msg => await _userSessionComponent.UserLoggedIn(msg.SerenitySystem,msg.SerenityUser));
         _messenger.Register<SystemUpdatesStartedMessage>(this, SystemUpdatesStartedMessageReceived);
         _messenger.Register<SystemUpdatesFinishedMessage>(this, SystemUpdatesFinishedMessageReceived);
      }

      #region Public Methods
      /// <summary>
      /// Resolves IWorkspaceManager from CommonViewModelLocator on first access and caches it; the
      /// resolve runs again only while the cached value is still null.
      /// </summary>
      private IWorkspaceManager WorkspaceManager => _workspaceManager ?? (_workspaceManager = CommonViewModelLocator.Resolve<IWorkspaceManager>());
      /// <summary>
      /// Walks the open tab windows in the order the window component returns them and returns the
      /// first tab container whose selected tab has a selected cell. Windows with a null view model
      /// are skipped. Example: for windows A (no selected cell) and B (selected cell) it returns
      /// B's container; if neither has a selected cell it returns A's container when
      /// returnFirstIfNoActive is true and null when it is false.
      /// </summary>
      public TabContainerViewModelBase GetActiveTabContainerViewModel(bool returnFirstIfNoActive)
      {
         var tabWindows = _windowComponent.GetOpenedWindows<TabWindow>();
         TabContainerViewModelBase findFirstCVM = null;
         foreach (var tabWindow in tabWindows)
         {
            var tabWindowViewModel = tabWindow.ViewModel;

            if (tabWindowViewModel != null)
            {
               var tabCVM = tabWindowViewModel.TabCVM;
               if (tabCVM.SelectedTabViewModel.HasSelectedCell)
               {
                  return tabCVM;
               }

               // Capture the first tab manager vm we find, in case we need it and don't find an active one / active cell.
               findFirstCVM = findFirstCVM ?? tabCVM;
            }
         }

         return returnFirstIfNoActive ? findFirstCVM : null;
      }

      /// <summary>
      /// True when at least one MapCellViewModel exists in the active tab of any open tab window.
      /// </summary>
      public bool IsMapCellLoaded()
      {
         var mapCells = GetCellViewModelsInActiveTabs<MapCellViewModel>();
         return mapCells.Any();
      }

      public Task CloseOpenedWindows<TWindow>(bool performCleanup)
         where TWindow : Window
      {
         return _windowComponent.CloseOpenedWindows<TWindow>(performCleanup);
      }

      /// <summary>
      /// Gets the window for serWindow from the workspace manager and throws ArgumentException when
      /// none is found. It then clears dataContext from the window's descendants.
      /// </summary>
      public void ClearDataContext(ISerWindow serWindow, object dataContext)
      {
         Visual window = WorkspaceManager.GetWindow(serWindow);
         if (window == null)
         {
            throw new ArgumentException("Could not get window for serWindow.");
         }

         ClearDataContext(window, dataContext);
      }

      /// <summary>
      /// Depth-first walk of the visual tree below parent. Each FrameworkElement whose DataContext
      /// is the same object as dataContext gets a null DataContext. The walk continues into that
      /// element's children after clearing it. The parent passed in is never checked itself, only
      /// its descendants.
      /// </summary>
      private void ClearDataContext(Visual parent, object dataContext)
      {
         var numberOfChildren = VisualTreeHelper.GetChildrenCount(parent);

         for (var i = 0; i < numberOfChildren; ++i)
         {
            var child = (Visual)VisualTreeHelper.GetChild(parent, i);
            var fw = child as FrameworkElement;
            // The comparison is between two object-typed values, so it is a reference comparison:
            // an equal but distinct object is left in place.
            if (fw != null && dataContext == fw.DataContext)
            {
               fw.DataContext = null;
            }

            ClearDataContext(child, dataContext);
         }
      }

      public void ShowSharedDisplaySettingsDialog()
      {
         _customUiComponent.ShowSharedDisplaySettingsDialog();
      }

      public void ShowChangePasswordWindow(ChangePasswordWindowViewModel changePasswordViewModel)
      {
         _customUiComponent.ShowChangePasswordWindow(changePasswordViewModel);
      }

      public void ShowMonitorConfigurationWindow(MonitorConfigurationWindowViewModel monitorConfigurationViewModel)
      {
         _customUiComponent.ShowMonitorConfigurationWindow(monitorConfigurationViewModel);
      }

      public void ShowEventViewerNotFoundDialog()
      {
         _customUiComponent.ShowEventViewerNotFoundDialog();
      }

      public void ShowServerErrorDialog()
      {
         _customUiComponent.ShowServerErrorDialog();
      }

      public void ShowUserSessionErrorDialog()
      {
         _customUiComponent.ShowUserSessionErrorDialog(null);
      }

      /// <summary>
      /// The login window is created only after the lifecycle startup task completes.
      /// </summary>
      public async Task StartApplicationAsync()
      {
         await _appLifecycleComponent.Startup();
         _customUiComponent.NewLoginWindow();
      }

      /// <summary>
      /// Marked Conditional("DEBUG"), so calls to this method are removed from non-DEBUG builds.
      /// The window is created on the dispatcher only when the EnableComponentsTestWindow setting
      /// is on. Any exception from creating or showing it is caught and ignored.
      /// </summary>
      [Conditional("DEBUG")]
      private void ShowTestWindows()
      {
         if (Properties.Settings.Default.EnableComponentsTestWindow)
         {
            _dispatcher.Dispatch(() =>
            {
               try
               {
                  var componentTestsWindow = new ComponentsTestWindow();
                  componentTestsWindow.Show();
               }
               catch (Exception)
               {
               }
            });
         }
      }

      /// <summary>
      /// Marked Conditional("DEBUG"), so calls are removed from non-DEBUG builds. It walks the
      /// InnerException chain and appends each level's message and stack trace. The 4096 limit is
      /// checked before each level, so the last level appended can push the text past it. Example:
      /// at 4000 characters the next level is still added in full, and the loop stops after it. The
      /// text is shown in an 800 by 600 modal text box dialog.
      /// </summary>
      [Conditional("DEBUG")]
      private void ShowExceptionDialog(Exception ex)
      {
         var message = new System.Text.StringBuilder("An unhandled exception has occurred:");
         Exception current = ex;
         for (; current != null && message.Length < 4096; current = current.InnerException)
         {
            message.Append(Environment.NewLine).Append(current.Message);
            message.Append(Environment.NewLine).Append(current.StackTrace);
         }

         _modalDialogService.ShowModalDialog(new TextBoxDialog("Unhandled Exception", 800, 600, new TextBoxDialogViewModel(message.ToString())));
      }

      /// <summary>
      /// Creates and shows the dialog on the UI thread: it runs at once when already there and is
      /// queued otherwise. The dialog is topmost and non-modal, so the method does not wait for it.
      /// The view model's CloseRequested event is what closes it.
      /// </summary>
      public void ShowProgressDialog(ProgressDialogViewModel progressDialogViewModel)
      {
         DispatcherHelper.CheckBeginInvokeOnUI(() =>
         {
            ProgressDialog dlg = new ProgressDialog(progressDialogViewModel) { Topmost = true };
            progressDialogViewModel.CloseRequested += (s, e) => { dlg.Close(); };
            dlg.Show();
         });
      }

      /// <summary>
      /// The dialog is kept in the state object so the finished handler can find and close it. The
      /// message content is not read.
      /// </summary>
      private void SystemUpdatesStartedMessageReceived(SystemUpdatesStartedMessage obj)
      {
         // Several update operations can start before any finishes, and one dialog stands for all
         // of them. The check is repeated on the UI thread just before creation, so two
         // messages arriving back to back still open only one dialog.
         if (_stateInfo.UpdateProgressDialog != null)
         {
            //only show this once for the aggregated operation
            return;
         }

         DispatcherHelper.CheckBeginInvokeOnUI(() =>
         {
            if (_stateInfo.UpdateProgressDialog != null)
            {
               return;
            }

            // Title and text come from the resource strings, so both are the same for every
            // aggregated update.
            ProgressDialogViewModel progressDialogViewModel =
               new ProgressDialogViewModel
               {
                  DialogTitle = PhoenixStrings.DecoderProgressDialogTitle,
                  DialogText = PhoenixStrings.DecoderProgressDialogText
               };
            // The field is assigned before Show, so a second queued callback on the UI thread
            // finds it set and returns.
            _stateInfo.UpdateProgressDialog = new ProgressDialog(progressDialogViewModel) { Topmost = true };
            _stateInfo.UpdateProgressDialog.Show();
         });
      }

      /// <summary>
      /// Closes the stored dialog on its own thread and then clears the field, so the next started
      /// message opens a new dialog. When no dialog is stored, the message does nothing.
      /// </summary>
      private void SystemUpdatesFinishedMessageReceived(SystemUpdatesFinishedMessage obj)
      {
         if (_stateInfo.UpdateProgressDialog != null)
         {
            _stateInfo.UpdateProgressDialog.DispatchIfNeeded(() =>
            {
               _stateInfo.UpdateProgressDialog.Close();
               _stateInfo.UpdateProgressDialog = null;
            });
         }
      }

      /// <summary>
      /// ISerWindow owner overload. The other two overloads reach the confirmation component
      /// through this one or through the Window overload.
      /// </summary>
      public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, ISerWindow owner = null)
      {
         return _confirmationDialogComponent.ShowConfirmationDialog(viewModel, owner);
      }

      public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel)
      {
         // The null is cast to ISerWindow to select the overload above; a bare null would match
         // both that overload and the Window overload.
         return ShowConfirmationDialog(viewModel, (ISerWindow)null);
      }

      public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, Window owner)
      {
         return _confirmationDialogComponent.ShowConfirmationDialog(viewModel, owner);
      }

      public void ShowUserPreferencesWindow(UserPreferencesWindowViewModel userPreferencesViewModel)
      {
         _customUiComponent.ShowUserPreferencesWindow(userPreferencesViewModel);
      }

      public void ShowConfigureWorkstationWindow(ConfigureWorkstationWindowViewModel configurationWindowViewModel)
      {
         // Always passes true as the second argument to the custom UI component.
         _customUiComponent.ShowConfigureWorkstationWindow(configurationWindowViewModel, true);
      }

      public bool? ShowConfigureSystemConnectionWindow(ConfigureSystemConnectionWindowViewModel configureSiteConnectionWindowViewModel, Window parentWindow = null)
      {
         return _customUiComponent.ShowConfigureSystemConnectionWindow(configureSiteConnectionWindowViewModel, parentWindow);
      }

      public bool? ShowExportSiteListWindow(ExportSystemListWindowViewModel exportSiteListWindowViewModel, Window parentWindow = null)
      {
         return _customUiComponent.ShowExportSiteListWindow(exportSiteListWindowViewModel, parentWindow);
      }

      public bool ShowImportSiteListWindow(ImportSystemListWindowViewModel importSiteListWindowViewModel, Window parentWindow = null)
      {
         return _customUiComponent.ShowImportSiteListWindow(importSiteListWindowViewModel, parentWindow);
      }

      public bool? ShowAddCustomFieldWindow(AddCustomFieldWindowViewModel addCustomFieldWindowViewModel, Window parentWindow = null)
      {
         return _customUiComponent.ShowAddCustomFieldWindow(addCustomFieldWindowViewModel, parentWindow);
      }

      public bool? ShowSystemLimitWarningWindow(SystemLimitWarningWindowViewModel systemLimitWarningWindowViewModel, Window parentWindow = null)
      {
         return _customUiComponent.ShowSystemLimitWarningWindow(systemLimitWarningWindowViewModel, parentWindow);
      }

      public bool? ShowLocalAdminLoginDialog()
      {
         return _customUiComponent.ShowLocalAdminLoginDialog();
      }

      public bool? ShowUserCredentialsDialog(UserCredentialsWindowViewModel userCredentialsWindowViewModel)
      {
         return _customUiComponent.ShowUserCredentialsDialog(userCredentialsWindowViewModel);
      }

      public Window ShowSavedViewLauncherWindow(SavedViewLauncherPosition savedViewLauncherPosition)
      {
         return _customUiComponent.ShowSavedViewLauncherWindow(savedViewLauncherPosition);
      }

      public System.Drawing.RectangleF GetWindowRect(Window window)
      {
         return _windowComponent.GetWindowRect(window);
      }

      public void ShowSavePresetWindow(SavePresetWindowViewModel savePresetViewModel)
      {
         _customUiComponent.ShowSavePresetWindow(savePresetViewModel);
      }

      public void ShowAboutWindow()
      {
         _customUiComponent.ShowAboutWindow();
      }

      public void ShowTabSaveAsWindow(TabSaveAsWindowViewModel tabSaveAsWindowViewModel, Window ownerWindow)
      {
         _customUiComponent.ShowTabSaveAsWindow(tabSaveAsWindowViewModel, ownerWindow);
      }

      public void ShowAddPresetWindow(AddPresetWindowViewModel addPresetWindowViewModel)
      {
         _customUiComponent.ShowAddPresetWindow(addPresetWindowViewModel);
      }

      public void ShowCustomShortcutsWindow()
      {
         _customUiComponent.ShowCustomShortcutsWindow();
      }

      public void PromptToExitApplication(Window ownerWindow)
      {
         _userSessionComponent.PromptToExitApplication(ownerWindow);
      }

      public void PromptToLogOff()
      {
         _userSessionComponent.PromptToLogOff();
      }

      /// <summary>
      /// Closes every registered window in the state map whose DataContext is this exact view
      /// model. The matches are copied into a list first, so the loop does not enumerate the map
      /// while windows close. A null view model closes nothing.
      /// </summary>
      public void CloseWindow(CommonViewModelBase windowViewModel)
      {
         if (windowViewModel != null)
         {
            var popupWindowsToClose = _stateInfo.Windows.Select(kvp => kvp.Key).Where(w => w.DataContext == windowViewModel).ToList();
            foreach (var window in popupWindowsToClose)
            {
               window.Close();
            }
         }
      }

      /// <summary>
      /// When the window is not in the map, TryGetValue sets result to default(int), so the method
      /// returns 0 rather than the initial -1. Otherwise it returns the stored z-index.
      /// </summary>
      public int GetZIndex(Window window)
      {
         var result = -1;
         _stateInfo.Windows.TryGetValue(window, out result);
         return result;
      }

      public IEnumerable<Window> GetSortedWindows()
      {
         return _windowComponent.GetSortedWindows();
      }

      public PrimeWindow NewPrimeWindow(Point? windowPosition, double? height)
      {
         return _customUiComponent.NewPrimeWindow(windowPosition, height);
      }

      public PrimeWindow UpdatePrimeWindowLocation(WindowContext windowContext)
      {
         return _customUiComponent.UpdatePrimeWindowLocation(windowContext);
      }

      public IList<TWindow> GetOpenedWindows<TWindow>()
          where TWindow : Window
      {
         return _windowComponent.GetOpenedWindows<TWindow>();
      }

      public void MoveAndResizeWindow(Window window, WindowContext windowContext, bool minimizeIfOffScreen = false)
      {
         _windowComponent.MoveAndResizeWindow(window, windowContext, minimizeIfOffScreen);
      }

      public Tuple<bool, string> IsReadyToLogOffOrExitApplication()
      {
         return _appLifecycleComponent.IsReadyToLogOffOrExitApplication();
      }

      public void ShutdownApplication()
      {
         _appLifecycleComponent.ShutdownApplication();
      }

      public TabWindow NewTabWindow<TViewModel>(WindowContext windowContext, bool show = true)
         where TViewModel : SeViewModelBase
      {
         return _customUiComponent.NewTabWindow<TViewModel>(windowContext, show);
      }

      public void ShowSavedViewsWindow()
      {
         _customUiComponent.ShowSavedViewsWindow();
      }

      public void ShowExportArchiveWindow()
      {
         _customUiComponent.ShowExportArchiveWindow();
      }

      public void ShowExportsTrashBinWindow()
      {
         _customUiComponent.ShowExportsTrashBinWindow();
      }

      public void ShowStartExportDialog(StartExportDialogViewModel viewModel, Window ownerWindow = null)
      {
         _customUiComponent.ShowStartExportDialog(viewModel, ownerWindow);
      }

      public void ShowCustomQuickExportDialog(CustomQuickExportDialogViewModel viewModel, Window ownerWindow = null)
      {
         _customUiComponent.ShowCustomQuickExportDialog(viewModel, ownerWindow);
      }

      public void ShowAddNewClipDialog(AddNewClipDialogViewModel viewModel, Window ownerWindow = null)
      {
         _customUiComponent.ShowAddNewClipDialog(viewModel, ownerWindow);
      }

      public bool ShowAddFolderTagDialog(AddFolderTagDialogViewModel viewModel, Window ownerWindow = null)
      {
         return _customUiComponent.ShowAddFolderTagDialog(viewModel, ownerWindow);
      }

      public bool ShowEditFolderTagDialog(EditFolderTagDialogViewModel viewModel, Window ownerWindow = null)
      {
         return _customUiComponent.ShowEditFolderTagDialog(viewModel, ownerWindow);
      }

      public void RegisterWindow(Window window)
      {
         _customUiComponent.RegisterWindow(window);
      }

      public void ShowEditDataSourceDialog(IxmeriaDataSourceModel dataSourceModel, bool bOpenOnActiveTab)
      {
         _customUiComponent.ShowEditDataSourceDialog(dataSourceModel, bOpenOnActiveTab);
      }

      public void ShowTagsWindow(TagsWindowViewModel tagsWindowViewModel)
      {
         _customUiComponent.ShowTagsWindow(tagsWindowViewModel);
      }

      public bool ShowCertificateWarningDialog(CertificateWarningDialogViewModel certificateWarningDialogViewModel)
      {
         return _customUiComponent.ShowCertificateWarningDialog(certificateWarningDialogViewModel);
      }

      public bool ShowTagsResultsDialog(TagsResultsDialogViewModel tagsResultsDialogViewModel)
      {
         return _customUiComponent.ShowTagsResultsDialog(tagsResultsDialogViewModel);
      }

      public T ShowWindow<T>(bool singleInstance = false, string windowPositionSettingKey = null, SeViewModelBase viewModel = null)
         where T : Window
      {
         return _customUiComponent.ShowWindow<T>(singleInstance, windowPositionSettingKey, viewModel);
      }

      public string ShowOpenFileDialog(string title, string defaultExt, string filter, string defaultPath = null)
      {
         return _commonWindowManager.ShowOpenFileDialog(title, defaultExt, filter, defaultPath);
      }

      public IEnumerable<string> ShowOpenFilesDialog(string title, string defaultExt, string filter, string defaultPath = null)
      {
         return _commonWindowManager.ShowOpenFilesDialog(title, defaultExt, filter, defaultPath);
      }

      /// <summary>
      /// Unlike most show methods here, this call goes through the dispatcher rather than calling
      /// the component directly.
      /// </summary>
      public void ShowErrorDialog(ErrorDialogViewModel viewModel)
      {
         _dispatcher.Dispatch(() =>
         {
            _customUiComponent.ShowErrorDialog(viewModel);
         });
      }

      public T ShowWindow<T>(string windowPositionSettingKey = null, CommonViewModelBase viewModel = null, System.Configuration.ApplicationSettingsBase appSettings = null, Window owner = null) where T : Window
      {
         return _commonWindowManager.ShowWindow<T>(windowPositionSettingKey, viewModel, appSettings, owner);
      }

      public T CreateWindow<T>(CommonViewModelBase viewModel = null, Window owner = null) where T : Window
      {
         // The view model is forwarded and null is passed as the owner.
         return _commonWindowManager.CreateWindow<T>(viewModel, null);
      }

      public bool? ShowDialog<T>(CommonViewModelBase viewModel = null, Window owner = null,
            WindowStartupLocation? startupLocation = null) where T : Window
      {
         // Returns the modal service's result, which is null when the dialog ends without a
         // result.
         return _modalDialogService.ShowModalDialog<T>(viewModel, owner, startupLocation);
      }

      public void CloseWindow(Window window)
      {
         _commonWindowManager.CloseWindow(window);
      }

      public string ShowSelectFolderDialog(string defaultPath = null)
      {
         return _commonWindowManager.ShowSelectFolderDialog(defaultPath);
      }

      /// <summary>
      /// The logoff message goes out first, carrying the save request, so its recipients handle it
      /// before the session logout starts. The method then awaits the task the dispatcher returns
      /// for the session's UserLoggedOut.
      /// </summary>
      public async Task UserLoggedOut(bool requestSaveWorkspace)
      {
         _messenger.Send(new UserLogoffMessage
         {
            RequestSaveWorkspace = requestSaveWorkspace
         });

         await _dispatcher.Dispatch(async () => { await _userSessionComponent.UserLoggedOut(); });
      }

      public bool ShowWorkspaceEditWindow(WorkspaceDefinitionModel workspaceDefinition)
      {
         // Shows the edit window modally, centered on screen, with a view model from the lazily
         // resolved factory. A null dialog result counts as false.
         return _modalDialogService.ShowModalDialog<WorkspaceEditWindow>(_viewModelFactoryProvider.Value.CreateWorkspaceEditWindowViewModel(workspaceDefinition), null, WindowStartupLocation.CenterScreen) ?? false;
      }

      public bool ShowTabEditWindow(TabDefinitionModel tabDefinition)
      {
         // Same pattern as the workspace edit window, using the tab save-as window and its view
         // model for the given tab definition.
         return _modalDialogService.ShowModalDialog<TabSaveAsWindow>(_viewModelFactoryProvider.Value.CreateTabSaveAsWindowViewModel(tabDefinition), null, WindowStartupLocation.CenterScreen) ?? false;
      }

      public void ShowLoadSharedMasterListConfigurationWarning(LoadSharedConfigResult loadResult, bool cacheFilesExist)
      {
         // A warning appears only for a non-null result whose status is anything other than
         // SUCCESS; a null result or success shows nothing.
         if (loadResult != null && loadResult.Result != GET_FILES_RESULT.SUCCESS)
         {
            var vm = _viewModelFactoryProvider.Value.CreateSharedConfigurationWarningsViewModel(loadResult, cacheFilesExist);
            var dialog = new SharedConfigurationWarningsView() { DataContext = vm };
            _modalDialogService.ShowModalDialog(dialog);
         }
      }

      /// <summary>
      /// Always shows the warning dialog modally and returns its DialogResult, or false when it
      /// closed without one.
      /// </summary>
      public bool ShowSaveSharedMasterListConfigurationWarning()
      {
         var vm = _viewModelFactoryProvider.Value.CreateSharedConfigurationWarningsViewModel();
         var dialog = new SharedConfigurationWarningsView() { DataContext = vm };
         _modalDialogService.ShowModalDialog(dialog);
         return dialog.DialogResult ?? false;
      }

      public Window GetParentWindowOrNull(TabViewModelBase tabViewModel)
      {
         return _windowComponent.GetParentWindowOrNull(tabViewModel);
      }

      public void ShowEventViewerWindow()
      {
         _customUiComponent.ShowEventViewerWindow();
      }

      public void LaunchEnhancedSystemsListWindow(SystemsListViewModel viewModel)
      {
         _customUiComponent.LaunchSystemsListWindow(viewModel);
      }

      public bool ShowEnhancedSystemsListEditWindow(SystemsListViewModel viewModel)
      {
         return _customUiComponent.ShowEditSystemsListWindow(viewModel);
      }

      /// <summary>
      /// For each open tab window, this takes the active tab view model, or null when the window
      /// has no view model. OfType&lt;TabViewModel&gt; drops nulls and other tab types. The cells
      /// are then flattened and filtered to T into a new list. Example: active tabs holding [map,
      /// video] and [map] give two map cells for T = MapCellViewModel.
      /// </summary>
      public IList<T> GetCellViewModelsInActiveTabs<T>()
          where T : CellViewModelBase
      {
         return _windowComponent
            .GetOpenedWindows<TabWindow>()
            .Select(window => window.ViewModel?.ActiveTabViewModel)
            .OfType<TabViewModel>().SelectMany(tabVm => tabVm.CellViewModels)
            .OfType<T>().ToList();
      }
      #endregion Public Methods
   }
}
