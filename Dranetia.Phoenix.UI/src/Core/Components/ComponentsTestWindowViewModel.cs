/*
 * Backs a test window that shows UI components, dialogs and the alert pipeline with canned or
 * NSubstitute-faked data, without a live login or connection. The constructor builds everything up
 * front: sample lists, fake data sources, cells and bookmarks, twenty tab view models, a sequence
 * tab mode, and one command per dialog or scenario. It must store the injected services before it
 * builds the data source info view models that use them. Fake alarms come from a dispatcher timer
 * or a direct FakeEvent call, pass through CreateEvent and CreateAckedEvent, and reach the alerts
 * manager's websocket callback when that manager implements it. The language list is filled
 * through a delayer, and only later changes to SelectedLanguage switch the resource culture.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using NSubstitute;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz;
using Dranetia.Phoenix.UI.Core.Components.ComboBoxes;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Components;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.Util.Workspace;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using System.Windows.Input;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Threading;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using Unity;
using Unity.Resolution;
using PhoenixInput = Dranetia.Phoenix.PhoenixInputDevices;

namespace Dranetia.Phoenix.UI.Core.Components
{
    /// <summary>
    /// Derives from SeViewModelBase, whose NotifyPropertyChanged and Set methods raise the change
    /// notifications that the window's bindings depend on.
    /// </summary>
    class ComponentsTestWindowViewModel : SeViewModelBase
    {  
        #region Members

        /// <summary>
        /// Runs GetAvailableLanguages through a one-second delay, so the language list is filled
        /// after the constructor has finished.
        /// </summary>
        private readonly ActionDelayer _startupDelayer = new ActionDelayer(TimeSpan.FromSeconds(1));

        /// <summary>
        /// Shared by FakeEvent, which uses it to pick a camera, and by CreateEvent, which uses it
        /// to pick a severity when no real event supplies one.
        /// </summary>
        private readonly Random _random = new Random();

        /// <summary>
        /// Backing fields for the timeline test properties. The constructor stores them in UTC and
        /// places Value between MinValue and MaxValue.
        /// </summary>
        private DateTime _value;
        private DateTime _minValue;
        private DateTime _maxValue;

        private BookmarkModel _editBookmark;

        private String _selectedText = "Success!";
        private String _filterText = "";

        /// <summary>
        /// Source of the connected system and user for FakeEvent, CreateNewTabMenuTabs and
        /// CreateAckedEvent. Its SerSystem may be null, and each of those members checks for that.
        /// </summary>
        private readonly ISecurityManager _securityManager;

        private readonly IAlertsManager _alertsManager;

        private ISerDataSource _dataSource;

        private readonly IDispatcher _dispatcher;

        private readonly IGlobalWindowManager _globalWindowManager;

        private readonly IWorkspaceManager _workspaceManager;

        /// <summary>
        /// A separate substitute passed to the window opened by ShowUserPreferencesWindowCommand,
        /// so that command never hands the real workspace manager to the preferences view model.
        /// </summary>
        private readonly IWorkspaceManager _mockWorkspaceManager;

        private readonly IDranetiaToolsManager _dranetiaToolsManager;
        private readonly ILoginManager _loginManager;

        private readonly ISchedulerFactory _schedulerFactory;
            
        private readonly ICustomUiComponent _customUiComponent;

        private readonly IViewModelFactory _viewModelFactory;

        private readonly ISerClientFactory _serClientFactory;

        /// <summary>
        /// Resolved from the view model locator in the constructor rather than injected. It is used
        /// only to build the shared display login view model.
        /// </summary>
        private readonly LoginInitializer _loginInitializer;

        /// <summary>
        /// Next id and name suffix for AddCameraToAlarmSequenceCommand. It starts at 0 and grows by
        /// one each time the command runs.
        /// </summary>
        int _nextAlaramSequenceDataSourceId = 0;
        /// <summary>
        /// Null until GetAvailableLanguages picks the first language it finds.
        /// </summary>
        string _selectedLanguage = null;

        /// <summary>
        /// Ticks every 100 ms at background priority on the injected dispatcher's underlying
        /// dispatcher. Each tick starts SendFakeEvent without awaiting it.
        /// </summary>
        private readonly DispatcherTimer _fakeEventTimer;

        private readonly ILinkedPtzManager _linkedPtzManager;

        private readonly LaunchAssociatedVideoHelper _launchAssociatedVideoHelper;

        private readonly IMessenger _messenger;

        private readonly HoverContentPanelViewModelFactory _hoverContentPanelViewModelFactory;

        private readonly ISerRepository _serRepository;

        private readonly IModalDialogService _modalDialogService;

        /// <summary>
        /// Camera list cached when the fake event timer is switched on. FakeEvent prefers this list
        /// and queries the system only while it is null.
        /// </summary>
        private IList<ISerDevice> _cameraDevicesForFakeEvents;

        /// <summary>
        /// Text written by SerializeCommand and read back by DeserializeCommand. It can also be
        /// edited through the SerializedData binding.
        /// </summary>
        private string _serializedData;

        private readonly ConfigureWorkstationWindowViewModel _configureWorkstationWindowViewModel;

        /// <summary>
        /// While true, SelectedLanguage stores a new value without calling ChangeLanguage.
        /// GetAvailableLanguages sets it around its initial selection.
        /// </summary>
        private bool _suppressChangeLanguage;

        /// <summary>
        /// Rebuilt on each workspace reload message; both collections stay null until the first
        /// reload arrives.
        /// </summary>
        private ObservableCollection<TabDefinitionModel> _newTabMenuLayouts;

        private ObservableCollection<TabDefinitionModel> _newTabMenuTabs;

        #endregion

        #region Private Methods

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="alertsManager">The alert manager</param>
        /// <param name="securityManager">The security manager</param>
        /// <param name="workspaceManager">The workspace manager</param>
        /// <param name="loginManager">The login manager</param>
        /// <param name="dispatcher">The dispatcher</param>
        /// <param name="globalWindowManager">The window manager</param>
        /// <param name="schedulerFactory">The scheduler factory</param>
        /// <param name="customUiComponent">The custom ui component</param>
        /// <param name="viewModelFactory">Used to construct the pysical device list</param>
        /// <param name="configureWorkstationWindowViewModel">The initial default multi-display configuration window view model</param>
        /// <param name="serClientFactory">Used to get the backend server endpoint</param>
        public ComponentsTestWindowViewModel(IAlertsManager alertsManager,
                                                ISecurityManager securityManager,
                                                IWorkspaceManager workspaceManager,
                                                ILoginManager loginManager,
                                                IDispatcher dispatcher,
                                                IGlobalWindowManager globalWindowManager,
                                                ISchedulerFactory schedulerFactory,
                                                ICustomUiComponent customUiComponent,
                                                IViewModelFactory viewModelFactory,
                                                ConfigureWorkstationWindowViewModel configureWorkstationWindowViewModel,
                                                ISerClientFactory serClientFactory,
                                                IDranetiaToolsManager dranetiaToolsManager,
                                                ITabLayoutManager tabLayoutManager,
                                                ILinkedPtzManager linkedPtzManager,
                                                LaunchAssociatedVideoHelper launchAssociatedVideoHelper,
                                                IMessenger messenger,
                                                HoverContentPanelViewModelFactory hoverContentPanelViewModelFactory,
                                                ISerRepository serRepository,
                                                IModalDialogService modalDialogService)
        {
            // The timeline bounds and value are built as local wall-clock times and then converted
            // to UTC, so the stored instants depend on the machine's time zone.
            MinValue = (new DateTime(2013, 11, 1, 0, 0, 0, DateTimeKind.Local)).ToUniversalTime();
            MaxValue = (new DateTime(2014, 12, 5, 14, 0, 0, DateTimeKind.Local).ToUniversalTime());
            Value = (new DateTime(2014, 12, 1, 13, 0, 0, DateTimeKind.Local)).ToUniversalTime();

            // Sample strings for the list and multi-select controls. The last entry is one long
            // caption made of a repeated word.
            Items = new ObservableCollection<string>();
            Items.Add("Chennai");
            Items.Add("Trichy");
            Items.Add("Bangalore");
            Items.Add("Coimbatore");
            Items.Add("Coimbatore1");
            Items.Add("Coimbatore2");
            Items.Add("Chennai2");
            Items.Add("Trichy2");
            Items.Add("Bangalore3");
            Items.Add("Coimbatore3");
            Items.Add("Coimbatore4");
            Items.Add("Coimbatore5");
            Items.Add("Coimbatore5 Coimbatore5 Coimbatore5 Coimbatore5 Coimbatore5");

            // Preselects two values that also appear in Items.
            SelectedItems = new ObservableCollection<string>();
            SelectedItems.Add("Chennai");
            SelectedItems.Add("Trichy");


            // Combo entries mix two long captions, a "-" caption and three short ones.
            ComboBoxItems = new ObservableCollection<ComboBoxItemModel>();
            ComboBoxItems.Add(new ComboBoxItemModel() { Caption = "Item 1 Item 1 Item 1 Item 1 Item 1 Item 1 Item 1 Item 1 Item 1 Item 1 Item 1" });
            ComboBoxItems.Add(new ComboBoxItemModel() { Caption = "Item 2 Item 2 Item 2 Item 2 Item 2 Item 2 Item 2 Item 2 Item 2 Item 2 Item 2" });
            ComboBoxItems.Add(new ComboBoxItemModel() { Caption = "-" });
            ComboBoxItems.Add(new ComboBoxItemModel() { Caption = "Item 3" });
            ComboBoxItems.Add(new ComboBoxItemModel() { Caption = "Item 4" });
            ComboBoxItems.Add(new ComboBoxItemModel() { Caption = "Item 5" });

            //Initialize fake data source
            ISerDataInterface dataInterface = Substitute.For<ISerDataInterface>();
            // The fake data source exposes one data interface, and that interface reports RTSP as
            // its protocol.
            dataInterface.Protocol.Returns(StreamProtocol.RTSP);
            var list = new List<ISerDataInterface>() { dataInterface };
            // Set through the property so a change notification fires. EditBookmark,
            // CreateDataSourceInfoViewModel and the sequence model below all read DataSource, so
            // it must be assigned first.
            DataSource = Substitute.For<ISerDataSource>();
            DataSource.ID.Returns(Guid.NewGuid().ToString());
            DataSource.Name.Returns("Really Really Really Really Really Really Really Really Really Really Really Really Really Really Really Really Really Really Long Name!");
            DataSource.IP.Returns("127.0.0.1");
            DataSource.Number.Returns(12345);
            DataSource.DataInterfaces.Returns(list);
            // SaveAsync is stubbed to complete at once with a successful response, so any editor
            // that saves this source finishes without contacting a server.
            DataSource.SaveAsync().Returns(Task.FromResult(new SerenityResponse(true, null, null)));

            // The bookmark to edit points at the fake data source and is stamped with the current
            // UTC time.
            EditBookmark = new BookmarkModel(DataSource, DateTime.UtcNow, true)
            {
                Description = "My bookmark notes!",
            };

            // Shows the connection lost dialog on demand, so its layout can be checked without
            // dropping a real connection.
            this.MimicConnectionLostCommand = new RelayCommand(ExecuteMimicConnectionLostCommand);

            _securityManager = securityManager;
            _alertsManager = alertsManager;
            _dispatcher = dispatcher;
            _workspaceManager = workspaceManager;
            _loginManager = loginManager;
            _globalWindowManager = globalWindowManager;
            _schedulerFactory = schedulerFactory;
            _customUiComponent = customUiComponent;
            _viewModelFactory = viewModelFactory;
            _serClientFactory = serClientFactory;
            _dranetiaToolsManager = dranetiaToolsManager;
            _linkedPtzManager = linkedPtzManager;
            _launchAssociatedVideoHelper = launchAssociatedVideoHelper;
            _messenger = messenger;
            _hoverContentPanelViewModelFactory = hoverContentPanelViewModelFactory;
            _serRepository = serRepository;
            _modalDialogService = modalDialogService;

            // Pulled from the locator instead of the constructor parameters; every call to
            // ShowSharedDisplayLoginWindowCommand reuses it.
            _loginInitializer = CommonViewModelLocator.Resolve<LoginInitializer>();

            // CreateDataSourceInfoViewModel passes the injected service fields to
            // DataSourceInfoViewModel, so these three calls must stay after the assignments above.
            DataSourceInfoViewModel = CreateDataSourceInfoViewModel();

            DataSourceInfoNullSessionsViewModel = CreateDataSourceInfoViewModel();
            // Same content as the main info view model, but with UsersViewing set to null, so the
            // view can be checked with no viewer list at all.
            DataSourceInfoNullSessionsViewModel.UsersViewing = null;

            DataSourceInfoZeroSessionsViewModel = CreateDataSourceInfoViewModel();
            // This variant has an empty, non-null viewer collection, which is a different case
            // from the null one above.
            DataSourceInfoZeroSessionsViewModel.UsersViewing = new ReadOnlyCollection<UserModel>(new List<UserModel>());

            ShowErrorDialogCommand = new RelayCommand(ExecuteShowErrorDialogCommand);

            //Initialize the tab view models
            TabViewModels = new ObservableCollection<TabViewModel>();

            // Builds twenty tabs. The pre-decrement runs i from 19 down to 0, giving names "Test
            // 19" through "Test 0". An exception while resolving a tab ends the loop and is
            // swallowed, keeping the tabs already added.
            try
            {
                int i = 20;
                while (--i >= 0)
                {
                    NewTab("Test " + i);
                }
            }
            catch(Exception)
            {
            }

            // Renames the first tab, and uses a new GUID string when HasValue is false for the
            // name. It indexes TabViewModels[0], so at least one tab must exist when it runs.
            EditTabNameCommand = new RelayCommand<string>((name) =>
                {
                    if (name.HasValue())
                    {
                        TabViewModels[0].CustomDisplayName = name;
                    }
                    else
                    {
                        TabViewModels[0].CustomDisplayName = Guid.NewGuid().ToString();
                    }
                });

            // Adds a tab at the end of TabViewModels through NewTab, named after the parameter or
            // after a new GUID string when HasValue is false.
            NewTabCommand = new RelayCommand<string>((name) =>
                {
                    if (name.HasValue())
                    {
                        NewTab(name);
                    }
                    else
                    {
                        NewTab(Guid.NewGuid().ToString());
                    }
                });


            // The error dialog view model is built on the calling thread, while the window manager
            // call that shows it is marshalled through the dispatcher.
            DecoderResolutionMismatchWarningCommand = new RelayCommand(() =>
                {
                    var dialogVm = new ErrorDialogViewModel(PhoenixStrings.DecoderResolutionMismatchDialogTitle, PhoenixStrings.DecoderResolutionMismatchErrorMessage, "Set monitor 4 to 1920x1080.", 512);
                    _dispatcher.Dispatch(() =>
                    {
                        _globalWindowManager.ShowErrorDialog(dialogVm);
                    });
                });

            // Uses AlarmCellSequencerHost, which is assigned later in this constructor. This works
            // because the lambda runs only when the command executes. Example: the first use adds
            // id "0" named "DataSource 0", and the next adds id "1" named "DataSource 1".
            AddCameraToAlarmSequenceCommand = new RelayCommand(() =>
            {
                var dataSource = new DataSourceModel()
                {
                    DataSourceID = _nextAlaramSequenceDataSourceId.ToString(), 
                    Name = string.Format("DataSource {0}", _nextAlaramSequenceDataSourceId)                    
                };

                AlarmCellSequencerHost.CellSequencer.OnDataSourceAddedToSequence(dataSource);
                _nextAlaramSequenceDataSourceId++;
            });

            RemoveCameraFromAlarmSequenceCommand = new RelayCommand(() =>
            {
                
            });

            EditDataSourceCommand = new RelayCommand(ExecuteEditDataSourceCommand);

            ShowSelectEventWindowCommand = new RelayCommand(ExecuteShowSelectEventWindowCommand);

            //Initialize Sequence Tab mode view model
            var model = new SequenceTabModeModel();
            // The post-increment test compares 0 through 20, so the loop runs 21 times. Because i2
            // is already incremented inside the body, the names run from "Test 1" to "Test 21".
            int i2 = 0;

            while (i2++ <= 20)
            {
                // Each entry wraps the same fake DataSource; only the Name differs.
                model.DataSources.Add(new IxmeriaDataSourceModel(DataSource) { Name = "Test " + i2 });
            }

            // Built after the model holds all 21 entries, through the view model factory.
            SequenceTabModeViewModel = _viewModelFactory.CreateTabModeViewModel(model, null);
            
            // A mock host built on the scheduler factory. AddCameraToAlarmSequenceCommand pushes
            // data sources into its CellSequencer.
            AlarmCellSequencerHost = new MockAlarmSequencerHost(_schedulerFactory);

            //Normally our singleton settings and constructor to provide a workspace manager will prevent members from accessing certain private functions.
            // Here, we are using an NSubstituted workspace manager to get the user preferences window working.
            _mockWorkspaceManager = Substitute.For<IWorkspaceManager>();

            // Opens the window non-modally, owned by the main window and centered on screen, with
            // a new view model built on the substitute workspace manager each time.
            ShowUserPreferencesWindowCommand = new RelayCommand(() =>
            {
                UserPreferencesWindow window = new UserPreferencesWindow();
                window.DataContext = new UserPreferencesWindowViewModel(_mockWorkspaceManager, _globalWindowManager, _loginManager, _schedulerFactory, _modalDialogService);
                window.Owner = Application.Current.MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.Show();
            });

            ShowMonitorConfigurationWindowCommand = new RelayCommand(ExecuteShowMonitorConfigurationWindowCommand);

            // The dialog is created without a view model here and shown through the modal dialog
            // service.
            ShowSharedDisplaySettingsDialogCommand = new RelayCommand(() =>
                                                                        {
                                                                            var dialog = new Dranetia.Phoenix.UI.Dialogs.SharedDisplaySettingsDialog();
                                                                            _modalDialogService.ShowModalDialog(dialog);
                                                                        });

            ShowSharedDisplayLoginWindowCommand = new RelayCommand(() =>
                                                                        {
                                                                            var loginWindow = new Dranetia.Phoenix.UI.Login.SharedDisplayLoginWindow();

                                                                            // The login view model gets the resolved login
                                                                            // initializer and the login manager's current
                                                                            // ConfigurationModel, read at the moment the command
                                                                            // runs.
                                                                            loginWindow.DataContext = new SharedDisplayLoginWindowViewModel(_loginInitializer,
                                                                                                                                                _loginManager.ConfigurationModel);
                                                                            _modalDialogService.ShowModalDialog(loginWindow);
                                                                        });

            ShowDialogCommand = new RelayCommand<string>(ExecuteShowDialogCommand);
            // Serializes a new default NormalTabModeModel. Setting SerializedData notifies
            // bindings, so the text can be inspected or edited before DeserializeCommand reads it.
            SerializeCommand = new RelayCommand(() =>
            {
                var tab = new NormalTabModeModel();
                SerializedData = tab.SerializeTabModeModel();
            });
            // Parses whatever text SerializedData holds and discards the result, so the command
            // has no effect beyond running the parser. Any exception is swallowed.
            DeserializeCommand = new RelayCommand(() => 
            {
                try
                {
                    var tab = TabExtensions.DeserializeTabModeModel(SerializedData);
                }
                catch (Exception)
                {
                }
            });

            // For every type in TabModeDeserializationBinder.TAB_MODE_TYPES, it serializes a
            // default instance, then deserializes both that text and a copy with one fixed
            // substring replaced. The first exception ends the whole loop and is swallowed.
            DeserializeTestCommand = new RelayCommand(() =>
            {
                try
                {
                    foreach (Type type in TabModeDeserializationBinder.TAB_MODE_TYPES)
                    {
                        string original = (Activator.CreateInstance(type) as TabModeModel).SerializeTabModeModel();
                        string modified = original.Replace("VxOpsCenter", "OpsCenter");
                        TabExtensions.DeserializeTabModeModel(original);
                        TabExtensions.DeserializeTabModeModel(modified);
                    }
                }
                catch (Exception)
                {
                }
            });

            // Kept for the "ConfigureWorkstationWindow" dialog case, which reuses this single
            // instance each time it opens the window.
            _configureWorkstationWindowViewModel = configureWorkstationWindowViewModel;

            // Delay the retrieval of available languages until after the remaining initialization so our text box
            // will pick up the correct values when it gets instantiated.
            _startupDelayer.Execute(() => GetAvailableLanguages());

            // Subscribes through the static default messenger, not the injected _messenger, so
            // reload messages must be sent on Messenger.Default to reach WorkspaceReloaded.
            Messenger.Default.Register<WorkspaceManagerReLoadedMessage>(this, WorkspaceReloaded);

            // setup the tab test
            ISerCellDefinition cellDef = Substitute.For<ISerCellDefinition>();
            // A single-cell grid: one 24 by 24 cell at row 0, column 0, index 0.
            cellDef.Width = 24;
            cellDef.Height = 24;
            cellDef.Row = 0;
            cellDef.Column = 0;
            cellDef.Index = 0;

            ISerCellGridDefinition cellGridDef = Substitute.For<ISerCellGridDefinition>();
            cellGridDef.Cells = new List<ISerCellDefinition>();
            cellGridDef.Cells.Add(cellDef);

            ITabDefinitionModel customTabDefinition = Substitute.For<ITabDefinitionModel>();
            // The tab definition returns that grid as its Layout and reports the Monitoring tab
            // type. It is then exposed as FiveByFiveTabDefinition.
            customTabDefinition.Layout.Returns(cellGridDef);

            customTabDefinition.TabType.Returns(TabType.Monitoring);
            FiveByFiveTabDefinition = customTabDefinition;

            // The audio source exists only so the bookmark's data source can report HasAudio and
            // return it as its AudioDataSource.
            ISerDataSource audioDataSource = Substitute.For<ISerDataSource>();
            audioDataSource.ID.Returns(Guid.NewGuid().ToString());
            audioDataSource.Name.Returns("Audio DataSource Bookmark Test");

            ISerDataSource dataSource = Substitute.For<ISerDataSource>();
            dataSource.ID.Returns(Guid.NewGuid().ToString());
            dataSource.Name.Returns("DataSource Bookmark Test");
            dataSource.HasAudio.Returns(true);
            dataSource.AudioDataSource.Returns(audioDataSource);

            Bookmark = new BookmarkModel(dataSource, DateTime.UtcNow, true)
            {
                Name = "Bookmark Name",
                Description = "Bookmark Description",
            };
            // The bookmark gets a lock built from its own time and marked locked, and it is paired
            // with an audio bookmark on the audio source, so the lock and audio states both show
            // together.
            Bookmark.Lock = new BookmarkLockModel(Bookmark.Time);
            Bookmark.Lock.IsLocked = true;

            BookmarkModel audioBookmark = new BookmarkModel(audioDataSource, DateTime.UtcNow, true);
            Bookmark.AudioBookmark = audioBookmark;

            // This DispatcherTimer constructor overload starts the timer straight away. RunAsync
            // starts the fake event without the tick handler waiting for it.
            _fakeEventTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Background, (x1, y1) =>
                {
                    (this.SendFakeEvent()).RunAsync();
                }, _dispatcher.UnderlyingDispatcher);
            // Switches the timer off right after construction; only ToggleFakeEventTimer turns it
            // on, once cameras have been found.
            _fakeEventTimer.IsEnabled = false;

            // Toggles the fake event stream on or off. The async toggle is started without being
            // awaited.
            StartFakeEventTimer = new RelayCommand(() =>
                {
                    (this.ToggleFakeEventTimer()).RunAsync();
                });

            // Async command that reloads the main data source info view from the id typed into
            // DataSourceInfoViewID.
            LoadDataSourceInfoViewByIDCommand = new AsyncDelegateCommand(ExecuteLoadDataSourceInfoViewByIDCommand);            

            MimicKDB5000FrameReverseCommand = new RelayCommand(ExecuteMimicKDB5000FrameReverseCommand);
        }

        /// <summary>
        /// Sends a jog-device message through the injected messenger with the backward twist
        /// command type, so listeners react as if the device had reported it.
        /// </summary>
        private void ExecuteMimicKDB5000FrameReverseCommand()
        {
            _messenger.Send(new PhoenixInput.KBD5000JogInputDeviceMessage(PhoenixInput.KBD5000JogInputDeviceMessage.CommandType.MimicTwistDirectionBackward));
        }

        private async Task ToggleFakeEventTimer()
        {
            // The new state is decided before the await, from the timer's current IsEnabled value.
            bool newValue = !_fakeEventTimer.IsEnabled;

            if (newValue)
            {
                // Turning the timer on fetches the camera list again each time and caches it for
                // FakeEvent.
                _cameraDevicesForFakeEvents = await _securityManager.SerSystem.GetDevicesAsync(null, DeviceType.Camera, DeviceEmbedOptions.None, null, 100);
                if ((_cameraDevicesForFakeEvents?.Count ?? 0) == 0)
                {
                    // With no cameras (a null or empty list) the timer stays off.
                    return;
                }
            }
            // Turning the timer off only disables it. The cached camera list is kept, and direct
            // FakeEvent calls still prefer it.
            _fakeEventTimer.IsEnabled = newValue;
        }

        /// <summary>
        /// Each tick raises a motion analytic event that needs acknowledgement, with no explicit
        /// device or event id, so FakeEvent picks a random camera.
        /// </summary>
        private Task SendFakeEvent()
        {
            var situationType = "analytic/motion";
            var ackState = "ack_needed";
            return this.FakeEvent(situationType, ackState);
        }

        private async Task ExecuteLoadDataSourceInfoViewByIDCommand()
        {
            try
            {
                // The second argument is passed as false. A null result leaves the current view
                // model in place.
                var dataSource = await _serRepository.DataSources.GetDataSourceAsync(DataSourceInfoViewID, false);
                if (dataSource != null)
                {
                    // Replacing the view model through the property's Set notifies the binding, so
                    // the panel switches to the loaded source. Any lookup failure is swallowed and
                    // the old panel stays.
                    DataSourceInfoViewModel = _hoverContentPanelViewModelFactory.NewDataSourceInfoViewModel(dataSource, true, false);
                }
            }
            catch (Exception)
            {
            }            
        }

        /// <summary>
        /// Rebuilds both New-menu collections from the workspace manager whenever a reload message
        /// arrives.
        /// </summary>
        private void WorkspaceReloaded(WorkspaceManagerReLoadedMessage msg)
        {
            NewTabMenuLayouts = new ObservableCollection<TabDefinitionModel>(_workspaceManager.PredefinedLayoutDefinitions);
            NewTabMenuTabs = CreateNewTabMenuTabs();
        }

        private ObservableCollection<TabDefinitionModel> CreateNewTabMenuTabs()
        {
            List<TabDefinitionModel> tempList = new List<TabDefinitionModel>();

            // A null SerSystem counts as having no playback permission, so the Playback tabs are
            // left out.
            if (_securityManager.SerSystem?.HasPlaybackPermission ?? false)
            {
                //TabDefinitionModel list from client
                tempList = new List<TabDefinitionModel>(_workspaceManager.TabDefinitions); 
            }
            else
            {
                //If the user doesn't have permission for Playback then don't add any tabs of type playback
                tempList = new List<TabDefinitionModel>(_workspaceManager.TabDefinitions.Where(t => (t.TabType != TabType.Playback)));
            }

            var tabDefinitions = new ObservableCollection<TabDefinitionModel>(tempList);

            // CollectionViewSource.GetDefaultView returns the same default view for a given
            // collection instance. The grouping and sorting added here therefore apply wherever
            // the returned collection is bound. Items are grouped by TabType and sorted by
            // TabType, then by Name.
            var tabDefinitionsView = CollectionViewSource.GetDefaultView(tabDefinitions);
            tabDefinitionsView.GroupDescriptions.Add(new PropertyGroupDescription("TabType"));
            tabDefinitionsView.SortDescriptions.Add(new SortDescription("TabType", ListSortDirection.Ascending));
            tabDefinitionsView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            return tabDefinitions;
        }

        /// <summary>
        /// Shows the dialog named by the parameter
        /// </summary>
        private void ExecuteShowDialogCommand(string parameter)
        {
            // The string comes from the view's command parameter; a value that matches no case
            // does nothing.
            switch (parameter)
            {
                case "AddPresetWindow":
                    var addPresetWindow = new AddPresetWindow();
                    _modalDialogService.ShowModalDialog(addPresetWindow);
                    break;

                case "SelectEventWindow":
                    var selectEventWindow = new SelectEventWindow();
                    _modalDialogService.ShowModalDialog(selectEventWindow);
                    break;

                case "TagsWindow":
                    // The tags window gets a substituted security manager, ten generated fake data
                    // sources and a substituted folder tags view model.
                    ISecurityManager mockSecurityManager = Substitute.For<ISecurityManager>();
                    var mockDataSources = GenerateMockDataSources();
                    var folderTagsViewModel = Substitute.For<FolderTagsViewModel>();
                    var tagsWindowViewModel = new TagsWindowViewModel(mockDataSources, mockSecurityManager, _globalWindowManager, folderTagsViewModel);
                    var tagsWindow = new TagsWindow();
                    tagsWindow.DataContext = tagsWindowViewModel;
                    _modalDialogService.ShowModalDialog(tagsWindow);
                    break;

                case "ConfigureWorkstationWindow":
                    var configureWorkstationWindow = new ConfigureWorkstationWindow();
                    // Reuses the injected configuration view model, so state changed in one
                    // opening carries over to the next.
                    configureWorkstationWindow.DataContext = _configureWorkstationWindowViewModel;
                    _modalDialogService.ShowModalDialog(configureWorkstationWindow);
                    break;

                case "NoEnhancedDecodersWithPro":
                    // Goes through the window manager's confirmation dialog instead of the modal
                    // dialog service. It has one plain button and one cancel button.
                    _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.NoEnhancedDecodersWithProTitle,
                                                                                                PhoenixStrings.NoEnhancedDecodersWithProText,
                                                                                                525,
                                                                                                new DialogButtonModel[]
                                                                                                {
                                                                                                    new DialogButtonModel(PhoenixStrings.YesDisconnectDecoders, null, null, false, false),
                                                                                                    new DialogButtonCancel(PhoenixStrings.NoDoNotUseVxProButtonLabel, null, null)
                                                                                                }));
                    break;

                case "ChangePasswordWindow":
                    var changePasswordWindow = new ChangePasswordWindow();
                    var changePasswordViewModel = new ChangePasswordWindowViewModel(_schedulerFactory, null, "Alex", "System 1");
                    changePasswordWindow.DataContext = changePasswordViewModel;
                    _modalDialogService.ShowModalDialog(changePasswordWindow);
                    break;

                case "UserPreferencesWindow":
                    // The workspace substitute is given a substituted UserPreferences, and the
                    // window is shown non-modally with Show.
                    ISerPhxUserPreferences userPreferences = Substitute.For<ISerPhxUserPreferences>();
                    IWorkspaceManager workspaceManager = Substitute.For<IWorkspaceManager>();
                    workspaceManager.UserPreferences = userPreferences;
                    var userPreferencesWindow = new UserPreferencesWindow();
                    var userPreferencesViewModel = new UserPreferencesWindowViewModel(workspaceManager, _globalWindowManager, _loginManager, _schedulerFactory, _modalDialogService);
                    userPreferencesWindow.DataContext = userPreferencesViewModel;
                    userPreferencesWindow.Show();
                    break;

                case "ActionableItemDialog":
                    // Three substituted items, each returning its own fixed name.
                    IActionableItem item1 = Substitute.For<IActionableItem>();
                    item1.Name.Returns("Mock Actionable Item 1");
                    IActionableItem item2 = Substitute.For<IActionableItem>();
                    item2.Name.Returns("Mock Actionable Item 2");
                    IActionableItem item3 = Substitute.For<IActionableItem>();
                    item3.Name.Returns("Mock Actionable Item 3");
                    var actionableItemDialog = new ActionableItemDialog(new ActionableItemDialogViewModel("Dialog Title",
                                                                                                          new ObservableCollection<IActionableItem>() { item1, item2, item3 },
                                                                                                          null,
                                                                                                          new DialogButtonModel[] { new DialogButtonDefaultCancel(null, null, null) }));
                    _modalDialogService.ShowModalDialog(actionableItemDialog);
                    break;

                case "ProgressDialog":
                    // Shown non-modally, and nothing in this method closes it.
                    var progressDialog = new ProgressDialog(new ProgressDialogViewModel(PhoenixStrings.MonitorConfigSettingsRebootProgressDialogTitle, PhoenixStrings.MonitorConfigSettingsRebootProgressDialogText));
                    progressDialog.Show();
                    break;

                case "AddNewClipDialog":
                    var addNewClipViewModel = new AddNewClipDialogViewModel(_globalWindowManager, PhoenixStrings.AddNewClipDialogHeader, PhoenixStrings.AddNewClipDialogDescription);
                    var addNewClipDialog = new AddNewClipDialog();
                    addNewClipDialog.DataContext = addNewClipViewModel;
                    _modalDialogService.ShowModalDialog(addNewClipDialog);
                    break;

                case "SystemLimitWarningWindow":
                    _customUiComponent.ShowSystemLimitWarningWindow(new SystemLimitWarningWindowViewModel(), null);
                    break;

                case "AppCrashDialogs":
                    // Shows the crash confirmation and then a text box dialog through the modal
                    // service. The second is requested only after the first call returns.
                    var crashDialog = new ConfirmationDialog(new ConfirmationDialogViewModel(PhoenixStrings.AppExitingUnexpectedlyDialogTitle,
                                                                                             PhoenixStrings.AppExitingUnexpectedlyDialogMessage,
                                                                                             new DialogButtonModel[] { new DialogButtonDefault(PhoenixStrings.OkButton, null, null) }));
                    _modalDialogService.ShowModalDialog(crashDialog);

                    var exceptionDialog = new TextBoxDialog("Unhandled Exception", 800, 600, new TextBoxDialogViewModel("Just a test"));
                    _modalDialogService.ShowModalDialog(exceptionDialog);
                    break;
            }
        }

        /// <summary>
        /// Builds ten substitutes with fresh GUID ids. Because count is tested before decrementing,
        /// they are named "DataSource 9" down to "DataSource 0".
        /// </summary>
        private IList<ISerDataSource> GenerateMockDataSources()
        {
            var dataSources = new List<ISerDataSource>();
            int count = 10;

            while (count-- > 0)
            {
                ISerDataSource mockDataSource = Substitute.For<ISerDataSource>();
                mockDataSource.ID.Returns(Guid.NewGuid().ToString());
                mockDataSource.Name.Returns(string.Format("DataSource {0}", count));
                dataSources.Add(mockDataSource);
            }

            return dataSources;
        }

        /// <summary>
        /// Assigned once in the constructor to the mock sequencer host.
        /// AddCameraToAlarmSequenceCommand feeds its CellSequencer.
        /// </summary>
        public ICellSequencerHost AlarmCellSequencerHost
        {
            get;
            private set;
        }

        private void ExecuteShowSelectEventWindowCommand()
        {
            // Delegates entirely to the custom UI component.
            _customUiComponent.ShowSelectEventWindow();
        }

        /// <summary>
        /// Builds an info view model around the fake DataSource, with fixed tags, one status entry
        /// per listed status and thirteen viewing users. It depends on every injected field it
        /// passes in, so it must run after the constructor has assigned them.
        /// </summary>
        private DataSourceInfoViewModel CreateDataSourceInfoViewModel()
        {
            DataSourceInfoViewModel dsivm = new DataSourceInfoViewModel(DataSource, _workspaceManager, _loginManager, _dispatcher, _securityManager, _dranetiaToolsManager, _schedulerFactory, _messenger, _linkedPtzManager, _launchAssociatedVideoHelper);
            dsivm.SystemName = "Alex's System";
            dsivm.Tags.Add(new IXMERIATagModel() { Name = "Tag 1 Tag 1 Tag 3" });
            dsivm.Tags.Add(new IXMERIATagModel() { Name = "Tag 2 Tag 2 Tag 3" });
            dsivm.Tags.Add(new IXMERIATagModel() { Name = "Tag 3 Tag 2 Tag 3" });
            dsivm.Tags.Add(new IXMERIATagModel() { Name = "Tag 4 Tag 2 Tag 3" });
            dsivm.Tags.Add(new IXMERIATagModel() { Name = "Tag 5 Tag 2 Tag 3" });
            dsivm.Statuses.Add(new DataSourceInfoStatusModel("Test Status 1", Dranetia.Phoenix.Interfaces.Tooltip.ToolTipCameraStatus.Error));
            dsivm.Statuses.Add(new DataSourceInfoStatusModel("Test Status 2", Dranetia.Phoenix.Interfaces.Tooltip.ToolTipCameraStatus.Ok));
            dsivm.Statuses.Add(new DataSourceInfoStatusModel("Test Status 3", Dranetia.Phoenix.Interfaces.Tooltip.ToolTipCameraStatus.Warning));
            dsivm.Statuses.Add(new DataSourceInfoStatusModel("Test Status 4", Dranetia.Phoenix.Interfaces.Tooltip.ToolTipCameraStatus.Error));
            dsivm.Statuses.Add(new DataSourceInfoStatusModel("Test Status 5", Dranetia.Phoenix.Interfaces.Tooltip.ToolTipCameraStatus.Ok));
            // The thumbnail comes from the "ThumbnailUnavailableImage" application resource, drawn
            // into a bitmap by GetBitmapSource.
            dsivm.Thumbnail = GetBitmapSource(Application.Current.FindResource("ThumbnailUnavailableImage") as DrawingImage);
            dsivm.ThumbnailVisible = true;

            var list = new List<UserModel>();
            list.Add(CreateUserModel("Alex@LOCAL", "admin", "operator"));
            list.Add(CreateUserModel("Dana", "admin"));
            list.Add(CreateUserModel("Riya", "operator"));
            list.Add(CreateUserModel("Morgan", "admin", "operator", "network admin"));
            // Duplicate names and a very long name with six roles are included alongside the
            // ordinary entries.
            list.Add(CreateUserModel("Really really really really really really looooooooong user name", "admin", "operator", "network admin", "admin 1", "operator 1", "network admin 1"));
            list.Add(CreateUserModel("Alex@Alex@LOCAL", "admin", "operator"));
            list.Add(CreateUserModel("Dana", "admin"));
            list.Add(CreateUserModel("Riya", "operator"));
            list.Add(CreateUserModel("Morgan", "admin", "operator", "network admin"));
            list.Add(CreateUserModel("Alex", "admin", "operator"));
            list.Add(CreateUserModel("Dana", "admin"));
            list.Add(CreateUserModel("Riya", "operator"));
            list.Add(CreateUserModel("Morgan", "admin", "operator", "network admin"));
            dsivm.UsersViewing = new ReadOnlyCollection<UserModel>(list);

            return dsivm;
        }

        /// <summary>
        /// Gives a user a null role list when no role names are passed, not an empty one. Example:
        /// ("Riya", "operator") produces one role, while ("Riya") produces null.
        /// </summary>
        private UserModel CreateUserModel(string userName, params string[] userRoleNames)
        {
            List<RoleModel> roles = null;
            if (userRoleNames != null && userRoleNames.Length > 0)
            {
                roles = new List<RoleModel>();
                foreach (var userRole in userRoleNames)
                {
                    roles.Add(new IxmeriaRoleModel(userRole));
                }
            }
            return new IxmeriaUserModel(userName, roles);
        }

        /// <summary>
        /// Shows edit data source dialog
        /// </summary>
        private void ExecuteEditDataSourceCommand()
        {
            // Wraps the fake DataSource in a data source model and sets it on the dialog before
            // showing it modally.
            var ds = new IxmeriaDataSourceModel(DataSource);
            EditDataSourceDialog editDataSourceDialog = new EditDataSourceDialog();
            editDataSourceDialog.DataSource = ds;

            _modalDialogService.ShowModalDialog(editDataSourceDialog);
        }

        /// <summary>
        /// Resolves the tab view model from the Unity container, overriding its "viewModelContext"
        /// constructor parameter with a context whose "serTab" entry is a new tab of the given
        /// name.
        /// </summary>
        private void NewTab(string name)
        {
            var vmContext = new ViewModelContext();
            vmContext.AddOrSetParam("serTab", new SerTab() { Name = name });
            TabViewModels.Add(CommonViewModelLocator.Container.Resolve<TabViewModel>(new ParameterOverride("viewModelContext", vmContext)));
        }

        private void ExecuteShowErrorDialogCommand()
        {
            // The message text contains bold markup.
            var dialogVm = new ErrorDialogViewModel("Test", "Test <bold>bold text</bold>", "Test", 300);
            _globalWindowManager.ShowErrorDialog(dialogVm);
        }

        /// <summary>
        /// Renders a vector drawing into a bitmap at its natural size.
        /// </summary>
        private BitmapSource GetBitmapSource(DrawingImage source)
        {
            Image image = new Image();
            image.Source = source;

            //To force the image to generate a rendering of the image, we invoke the Arrange and Measure methods
            image.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            image.Arrange(new Rect(0, 0, image.DesiredSize.Width, image.DesiredSize.Height));

            // The bitmap size is the measured desired size truncated to whole pixels, at 96 DPI in
            // premultiplied BGRA.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)image.DesiredSize.Width, (int)image.DesiredSize.Height, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(image);

            return rtb;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The current value of the timeline
        /// </summary>
        public DateTime Value
        {
            get { return _value; }

            set
            {
                // There is no equality check here, so every assignment raises a notification even
                // when the value is unchanged, unlike the Set-based properties further down.
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }

        /// <summary>
        /// The minimum value of the time line
        /// </summary>
        public DateTime MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                NotifyPropertyChanged("MinValue");
            }
        }

        /// <summary>
        /// The maximum value of the time line
        /// </summary>
        public DateTime MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                NotifyPropertyChanged("MaxValue");
            }
        }

        /// <summary>
        /// Filled once in the constructor; the setter is private, so bindings see only changes to
        /// the collection itself.
        /// </summary>
        public ObservableCollection<string> Items { get; private set; }

        public ObservableCollection<string> SelectedItems { get; private set; }

        public ObservableCollection<ComboBoxItemModel> ComboBoxItems { get; private set; }

        public ObservableCollection<TabViewModel> TabViewModels { get; private set; }

        /// <summary>
        /// Test command for invoking an error dialog, here so you can compose and style the dialogs without
        /// going through the entire log in/ connection dance.
        /// 
        /// Just bind to this from your UI for the duration of the testing.
        /// </summary>
        public RelayCommand ShowErrorDialogCommand { get; private set; }

        /// <summary>
        /// Null until GetAvailableLanguages runs. It then gets a new collection and raises a
        /// notification explicitly, because the setter does not.
        /// </summary>
        public ObservableCollection<string> Languages { get; private set; }

        /// <summary>
        /// The setter raises a notification even when the value is unchanged.
        /// </summary>
        public BookmarkModel EditBookmark
        {
            get { return _editBookmark; }
            set { _editBookmark = value; NotifyPropertyChanged("EditBookmark"); }
        }

        /// <summary>
        /// Builds a fake alarm and pushes it into the alerts manager's websocket handler. It
        /// returns early when there is no system, no camera or no device.
        /// </summary>
        internal async Task FakeEvent(string situationType, string ackState, string sourceDeviceId = null, string eventId = null)
        {
            var serSystem = _securityManager.SerSystem;
            if(serSystem == null)
            {
                return;
            }

            ISerDevice device = null;

            // An explicit device id is looked up directly, and the first match is used.
            if (sourceDeviceId.HasValue())
            {
                var devices = await serSystem.GetDevicesAsync(sourceDeviceId);
                device = devices.FirstOrDefault();
            }
            else
            {
                // Without an id, it uses the cached cameras or fetches them. Random.Next has an
                // exclusive upper bound, so with 5 cameras the index is 0 to 4.
                var cameras = _cameraDevicesForFakeEvents ?? await serSystem.GetDevicesAsync(null, DeviceType.Camera);
                if (cameras.Any() == false)
                {
                    return;
                }
                int randomIndex = _random.Next(0, cameras.Count);
                device = cameras[randomIndex];
                sourceDeviceId = device?.Id;
            }

            ISerEvent realEvent = null;
            // A real event id makes its source device replace the one chosen above, and the mock
            // event takes the real event's situation type.
            if (eventId.HasValue())
            {
                realEvent = await serSystem.EventManager.GetEventAsync(eventId);
                if(realEvent != null)
                {
                    device = await realEvent.GetSourceDeviceAsync();
                }
            }

            if (device == null)
            {
                return;
            }

            ISerEvent mockEvent;
            if (realEvent != null)
            {
                mockEvent = await CreateEvent(device, realEvent.Situation_Type, ackState, device.Id, realEvent);
            }
            else
            {
                mockEvent = await CreateEvent(device, situationType, ackState, device.Id, realEvent);
            }

            var mockAckEvent = CreateAckedEvent(mockEvent, device);

            // The silenced copy uses the situationType argument and sourceDeviceId, which is still
            // null if none was given and the device came from the real event or the explicit
            // lookup.
            var mockSilencedEvent = await CreateEvent(device, situationType, "silenced", sourceDeviceId, realEvent);

            // Only an alerts manager that also implements the websocket callbacks receives the
            // event; otherwise the fakes are built and dropped.
            var alarmManagerMock = _alertsManager as Shared.Alerts.IWebSocketManagerCallbacks;
            if (alarmManagerMock != null)
            {
                var ackResult = new EventPostResult()
                {
                    Success = true,
                    UpdatedEvent = mockAckEvent
                };

                var silenceResult = new EventPostResult()
                {
                    Success = true,
                    UpdatedEvent = mockSilencedEvent
                };

                var silencedEvent = new EventPostResult()
                {
                    Success = true,
                    UpdatedEvent = mockEvent
                };

                // Acknowledging the event returns the acked copy, and silencing it returns the
                // silenced copy. Silencing the silenced copy returns the original event, so
                // repeated silence requests alternate between the two.
                mockEvent.AcknowledgeAsync().Returns(Task.FromResult(ackResult));
                mockEvent.SilenceAsync(Arg.Any<int>()).Returns(Task.FromResult(silenceResult));
                mockSilencedEvent.SilenceAsync(Arg.Any<int>()).Returns(Task.FromResult(silencedEvent));

                //fire the websocket event handling
                alarmManagerMock.WebSocketEventReceived(null, mockEvent).RunAsync();
            }
        }

        /// <summary>
        /// Builds a substitute event for a device, copying derived data from a real event when one
        /// is given.
        /// </summary>
        private async Task<ISerEvent> CreateEvent(ISerDevice device, string situationType, string ackState, string sourceDeviceId, ISerEvent realEvent)
        {
            // A real event's severity is reused; otherwise Next(1, 10) gives a severity from 1 to
            // 9.
            var severity = realEvent?.Severity ?? _random.Next(1, 10);

            // The event's data source is the device's first data source, or null if the device has
            // none.
            var deviceDataSources = await device.GetDataSourcesAsync(null);
            var firstDataSource = deviceDataSources?.FirstOrDefault();

            ISerEvent mockEvent = Substitute.For<ISerEvent>();
            mockEvent.Time.Returns(DateTime.UtcNow.ToSerenityUTCString());
            mockEvent.ID.Returns(Guid.NewGuid().ToString());
            mockEvent.Situation_Type.Returns(situationType);
            mockEvent.Ack_State.Returns(ackState);
            mockEvent.Severity.Returns(severity);
            mockEvent.EmbeddedDevice.Returns(device);
            mockEvent.GetDataSourceFromProperties().Returns(firstDataSource);
            mockEvent.Source_Device_ID.Returns(sourceDeviceId);
            mockEvent.GetSourceDeviceAsync().Returns(Task.FromResult(device));

            // Each related value is read from the real event before stubbing, so the mock returns
            // the same access point, alarm input, data sources, situation and analytic details.
            if (realEvent != null)
            {
                var accessPointFromProperties = await realEvent.GetAccessPointFromProperties();
                var accessPointIdFromProperties = realEvent.GetAccessPointIdFromProperties();
                var alarmInputFromProperties = await realEvent.GetAlarmInputFromProperties();
                var alarmInputIdFromProperties = realEvent.GetAlarmInputIdFromProperties();
                var allAssociatedDataSources = await realEvent.GetAllAssociatedDataSources();
                var dataSourceIdFromProperties = realEvent.GetDataSourceIdFromProperties();
                var dataSourcesFromResources = await realEvent.GetDataSourcesFromResources();
                var dataSourcesFromSourceDevice = await realEvent.GetDataSourcesFromSourceDevice();
                var modChangesFromProperties = realEvent.GetModChangesFromProperties();
                var modOriginalFromProperties = realEvent.GetModOriginalFromProperties();
                var situation = await realEvent.GetSituationAsync();
                var analyticBehaviorName = realEvent.GetAnalyticBehaviorName();
                var analyticObjectType = realEvent.GetAnalyticObjectType();

                mockEvent.Generator_Device_ID.Returns(realEvent.Generator_Device_ID);
                mockEvent.GetAccessPointFromProperties().Returns(accessPointFromProperties);
                mockEvent.GetAccessPointIdFromProperties().Returns(accessPointIdFromProperties);
                mockEvent.GetAlarmInputFromProperties().Returns(alarmInputFromProperties);
                mockEvent.GetAlarmInputIdFromProperties().Returns(alarmInputIdFromProperties);
                mockEvent.GetAllAssociatedDataSources().Returns(allAssociatedDataSources);
                mockEvent.GetDataSourceIdFromProperties().Returns(dataSourceIdFromProperties);
                mockEvent.GetDataSourcesFromResources().Returns(dataSourcesFromResources);
                mockEvent.GetDataSourcesFromSourceDevice().Returns(dataSourcesFromSourceDevice);
                mockEvent.GetModChangesFromProperties().Returns(modChangesFromProperties);
                mockEvent.GetModOriginalFromProperties().Returns(modOriginalFromProperties);
                mockEvent.GetSituationAsync().Returns(situation);
                mockEvent.GetAnalyticBehaviorName().Returns(analyticBehaviorName);
                mockEvent.GetAnalyticObjectType().Returns(analyticObjectType);
                mockEvent.Properties.Returns(realEvent.Properties);
                mockEvent.Source_Client_ID.Returns(realEvent.Source_Client_ID);
                mockEvent.Source_User_Name.Returns(realEvent.Source_User_Name);
                mockEvent.SystemId.Returns(realEvent.SystemId);
            }

            return mockEvent;
        }

        /// <summary>
        /// The acked copy shares the time, ID, situation type, severity and embedded device of the
        /// event. It gets state "acked", the current UTC time and the current user's name, or null
        /// when there is no user.
        /// </summary>
        private ISerEvent CreateAckedEvent(ISerEvent mockEvent, ISerDevice device)
        {
            ISerEvent mockAckEvent = Substitute.For<ISerEvent>();
            mockAckEvent.Time.Returns(mockEvent.Time);
            mockAckEvent.ID.Returns(mockEvent.ID);
            mockAckEvent.Situation_Type.Returns(mockEvent.Situation_Type);
            mockAckEvent.Ack_State.Returns("acked");
            mockAckEvent.Ack_Time.Returns(DateTime.UtcNow.ToSerenityUTCString());
            mockAckEvent.Ack_User.Returns(_securityManager.SerUser?.Name);
            mockAckEvent.Severity.Returns(mockEvent.Severity);
            mockAckEvent.EmbeddedDevice.Returns(mockEvent.EmbeddedDevice);
            mockAckEvent.GetSourceDeviceAsync().Returns(Task.FromResult(device));

            return mockAckEvent;
        }

        private void ExecuteMimicConnectionLostCommand()
        {
            // The dialog is opened through the dispatcher, and its return value is not used.
            _dispatcher.Dispatch(new Func<ConnectionLostDialog>(() =>
                    {
                        return _globalWindowManager.ShowWindow<ConnectionLostDialog>(true);
                    }));
        }

        /// <summary>
        /// Mock data source used by the test components
        /// </summary>
        public ISerDataSource DataSource
        {
            get { return _dataSource; }
            // Private setter: only the constructor assigns it, and it raises a notification.
            private set { _dataSource = value; NotifyPropertyChanged("DataSource"); }
        }

        private DataSourceInfoViewModel _dataSourceInfoViewModel;
        /// <summary>
        /// Replaced by ExecuteLoadDataSourceInfoViewByIDCommand when a lookup succeeds; Set raises
        /// a notification only when the reference changes.
        /// </summary>
        public DataSourceInfoViewModel DataSourceInfoViewModel
        {
            get { return _dataSourceInfoViewModel; }
            set { Set(ref _dataSourceInfoViewModel, value); }
        }

        /// <summary>
        /// Get-only properties assigned once in the constructor: one with a null viewer list, one
        /// with an empty list.
        /// </summary>
        public DataSourceInfoViewModel DataSourceInfoNullSessionsViewModel { get; }

        public DataSourceInfoViewModel DataSourceInfoZeroSessionsViewModel { get; }

        /// <summary>
        /// View model for the tab mode for alarm sequence mode
        /// </summary>
        public TabModeViewModel SequenceTabModeViewModel
        {
            get;
            private set;
        }


        /// <summary>
        /// Shows the monitor configuration window
        /// </summary>
        private void ExecuteShowMonitorConfigurationWindowCommand()
        {
            var window = new MonitorConfigurationWindow();
            // The view model comes from the locator, and the window is owned by the main window
            // before it is shown modally.
            var vm = CommonViewModelLocator.Resolve<MonitorConfigurationWindowViewModel>();
            window.DataContext = vm;
            window.Owner = Application.Current.MainWindow;
            _modalDialogService.ShowModalDialog(window);
        }
        
        /// <summary>
        /// Serializes a tab mode model into SerializedData
        /// </summary>
        public RelayCommand SerializeCommand { get; }

        /// <summary>
        /// Deserializes the tab mode model held in SerializedData
        /// </summary>
        public RelayCommand DeserializeCommand { get; }

        /// <summary>
        /// Runs the serialize and deserialize pass for every registered tab mode type.
        /// </summary>
        public RelayCommand DeserializeTestCommand { get; }
        /// <summary>
        /// The serialized tab mode data that the deserialize command reads back
        /// </summary>
        public string SerializedData
        {
            get { return _serializedData; }
            // Set notifies only when the text actually changes.
            set { Set(ref _serializedData, value); }
        }

        /// <summary>
        /// Method to find available languages
        /// </summary>
        private void GetAvailableLanguages()
        {
            // Collects the name of every culture that has its own PhoenixStrings resource set.
            List<string> languages = new List<string>();

            ResourceManager resourceManager = new ResourceManager(typeof(PhoenixStrings));

            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                try
                {
                    // Passing false for tryParents means a culture counts only if resources exist
                    // for it specifically, not through a parent culture. A
                    // CultureNotFoundException skips that culture.
                    if (resourceManager.GetResourceSet(culture, true, false) != null)
                        languages.Add(culture.Name);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            Languages = new System.Collections.ObjectModel.ObservableCollection<string> (languages);
            NotifyPropertyChanged("Languages");

            // The flag stops the first selection from calling ChangeLanguage, so the initial
            // choice does not change PhoenixStrings.Culture. The finally block clears the flag
            // even if the assignment throws.
            _suppressChangeLanguage = true;
            try
            {
                // Get the default language for PhoenixStrings
                SelectedLanguage = Languages.FirstOrDefault();
            }
            finally
            {
                _suppressChangeLanguage = false;
            }
        }

        /// <summary>
        /// Method to change language according to the user selection.
        /// </summary>
        private void ChangeLanguage()
        {
            // Sets the culture that PhoenixStrings uses for lookups. If SelectedLanguage cannot be
            // turned into a specific culture, the exception is swallowed and the previous culture
            // stays.
            try
            {
                PhoenixStrings.Culture = CultureInfo.CreateSpecificCulture(SelectedLanguage);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Command to show USer Preferences Dialog
        /// </summary>
        public RelayCommand ShowUserPreferencesWindowCommand { get; private set; }
        
        /// <summary>
        /// Command to show monitor configuration window.
        /// </summary>
        public RelayCommand ShowMonitorConfigurationWindowCommand { get; private set; }

        /// <summary>
        /// Command to show shared display settings dialog.
        /// </summary>
        public RelayCommand ShowSharedDisplaySettingsDialogCommand { get; private set; }

        /// <summary>
        /// Command to show shared display login window.
        /// </summary>
        public RelayCommand ShowSharedDisplayLoginWindowCommand { get; private set; }

        /// <summary>
        /// Layouts offered in the New menu, copied from the workspace manager's predefined layouts
        /// on each reload.
        /// </summary>
        public ObservableCollection<TabDefinitionModel> NewTabMenuLayouts
        {
            get { return _newTabMenuLayouts; }
            private set { base.Set(ref _newTabMenuLayouts, value); }
        }

        /// <summary>
        /// The list of tabs that should go into the New... menu
        /// </summary>
        public ObservableCollection<TabDefinitionModel> NewTabMenuTabs
        {
            get { return _newTabMenuTabs; }
            private set { base.Set(ref _newTabMenuTabs, value); }
        }

        /// <summary>
        /// Starts as "Success!".
        /// </summary>
        public String SelectedText
        {
            get { return _selectedText; }
            set { Set(ref _selectedText, value); }
        }

        /// <summary>
        /// Starts empty.
        /// </summary>
        public String FilterText
        {
            get { return _filterText; }
            set { Set(ref _filterText, value); }
        }

        private ITabDefinitionModel _fiveByFiveTabDefinition;

        /// <summary>
        /// Holds the substituted one-cell Monitoring tab definition set up in the constructor.
        /// </summary>
        public ITabDefinitionModel FiveByFiveTabDefinition
        {
            get { return _fiveByFiveTabDefinition; }
            set { Set(ref _fiveByFiveTabDefinition, value); }
        }

        private BookmarkModel _bookmark;

        public BookmarkModel Bookmark
        {
            // The locked bookmark with an audio counterpart, built in the constructor.
            get { return _bookmark; }
            set { Set(ref _bookmark, value); }
        }

        private string _dataSourceInfoViewID;

        /// <summary>
        /// The id read by LoadDataSourceInfoViewByIDCommand; an unknown id leaves the panel
        /// unchanged.
        /// </summary>
        public string DataSourceInfoViewID
        {
            get { return _dataSourceInfoViewID; }
            set { Set(ref _dataSourceInfoViewID, value); }
        }

        public IAsyncCommand LoadDataSourceInfoViewByIDCommand { get; }

        /// <summary>
        /// Show the passed dialog
        /// </summary>
        public RelayCommand<string> ShowDialogCommand { get; }

        /// <summary>
        /// Bound to the toggle; each execution flips the fake event timer between on and off.
        /// </summary>
        public RelayCommand StartFakeEventTimer { get; }

        /// <summary>
        /// Sends the backward twist jog message each time it runs.
        /// </summary>
        public ICommand MimicKDB5000FrameReverseCommand { get; }

        /// <summary>
        /// Selected language for culture and language settings
        /// </summary>
        public string SelectedLanguage
        {
            get { return _selectedLanguage; }
            set
            {
                // Set returns true only when the value changed, so reselecting the same language
                // does nothing. ChangeLanguage also runs only when the suppress flag is off.
                if (Set(ref _selectedLanguage, value) && _suppressChangeLanguage == false)
                {
                    ChangeLanguage();
                }
            }
        }

        public RelayCommand ShowSelectEventWindowCommand { get; private set; }

        public RelayCommand<string> NewTabCommand { get; private set; }

        public RelayCommand DecoderResolutionMismatchWarningCommand { get; private set; }

        /// <summary>
        /// Renames the first tab, or gives it a GUID when HasValue is false for the name.
        /// </summary>
        public RelayCommand<string> EditTabNameCommand { get; private set; }

        /// <summary>
        /// Command to edit the data source that is stored in the property DataSource.
        /// </summary>
        public RelayCommand EditDataSourceCommand { get; private set; }

        /// <summary>
        /// Adds a numbered data source to the mock alarm sequencer each time it runs.
        /// </summary>
        public RelayCommand AddCameraToAlarmSequenceCommand { get; private set; }

        public RelayCommand RemoveCameraFromAlarmSequenceCommand { get; private set; }

        /// <summary>
        /// Opens the connection lost dialog on the UI thread.
        /// </summary>
        public RelayCommand MimicConnectionLostCommand { get; private set; }

        #endregion
    }
}
