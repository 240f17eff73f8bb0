namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Reactive.Concurrency;
	using System.Reactive.Disposables;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Media.Imaging;
	using Functional.Option;
	using GalaSoft.MvvmLight.Command;
	using NodaTime;
	using Dranetia.Phoenix.Common;
	using Dranetia.Phoenix.Common.Commands;
	using Dranetia.Phoenix.Common.Converters;
	using Dranetia.Phoenix.Common.Dialogs;
	using Dranetia.Phoenix.Common.Extensions;
	using Dranetia.Phoenix.Common.Logging;
	using Dranetia.Phoenix.Common.Ptz;
	using Dranetia.Phoenix.Common.Resources;
	using Dranetia.Phoenix.Common.Threading;
	using Dranetia.Phoenix.Common.Util;
	using Dranetia.Phoenix.Common.ViewModel;
	using Dranetia.Phoenix.Common.Windows;
	using Dranetia.Phoenix.DataTypes;
	using Dranetia.Phoenix.DataTypes.Enum;
	using Dranetia.Phoenix.DataTypes.Extensions;
	using Dranetia.Phoenix.DataTypes.Streaming;
	using Dranetia.Phoenix.DataTypes.Video;
	using Dranetia.Phoenix.ExportPlayer.DataTypes;
	using Dranetia.Phoenix.ExportPlayer.Models;
	using Dranetia.Phoenix.ExportPlayer.Properties;
	using Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz;
	using Dranetia.Phoenix.Interfaces.Devices;
	using Dranetia.Phoenix.Interfaces.Overlays;
	using Dranetia.Phoenix.Interfaces.Ptz;
	using Dranetia.Phoenix.Interfaces.Streaming;
	using Dranetia.Phoenix.Services.Video;
	using Dranetia.Phoenix.UI.Tucson.Controls;
	using Dranetia.Phoenix.UI.Tucson.Core;
	using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
	using Dranetia.Phoenix.UI.Tucson.Core.Messages;
	using Dranetia.Phoenix.UI.Tucson.Core.Recovery;
	using Dranetia.Phoenix.UI.Tucson.Extensions;

	using Rect = System.Windows.Rect;

	/// <summary>
	/// View model for a single cell that plays an exported clip.
	/// </summary>
	public class ExportCellViewModel : CommonViewModelBase, IHaveTucsonController, IReceiveStreamMessages
	{
		/// <summary>
		/// How often the recording-gap check runs while a clip is loaded; the first check also runs
		/// right away when the clip loads.
		/// </summary>
		private static readonly TimeSpan GAP_CHECK_INTERVAL = TimeSpan.FromSeconds(1);
		private static readonly LocalTimestampLabelValueConverter _localTimestampLabelValueConverter = new LocalTimestampLabelValueConverter();

		/// <summary>
		/// Maximum time to wait for snapshot to complete in milliseconds.
		/// </summary>
		private static readonly int MAX_SNAPSHOT_WAIT_MS = 3000;

		/// <summary>
		/// The tucson controller factory.
		/// </summary>
		private readonly ITucsonControllerFactory _controllerFactory;

		/// <summary>
		/// The audio player.
		/// </summary>
		private readonly IAudioPlayer _audioPlayer;

		/// <summary>
		/// The clock.
		/// </summary>
		private readonly IClock _clock;

		/// <summary>
		/// The global window manager.
		/// </summary>
		private readonly ICommonGlobalWindowManager _globalWindowManager;

		/// <summary>
		/// The scheduler factory.
		/// </summary>
		private readonly ISchedulerFactory _schedulerFactory;

		/// <summary>
		/// The current clip
		/// </summary>
		private ExportClipModel _currentClip;

		/// <summary>
		/// The is drag over flag.
		/// </summary>
		private bool _isDragOver;

		/// <summary>
		/// The is existing recording flag.
		/// </summary>
		private bool _isExistingRecording;

		/// <summary>
		/// The is maximized.
		/// </summary>
		private bool _isMaximized;

		/// <summary>
		/// The is loading.
		/// </summary>
		private bool _isLoading;

		/// <summary>
		/// The is cell visible.
		/// </summary>
		private bool _isShowing;

		/// <summary>
		/// The overlay and decode flags start from the saved user settings. They are pushed to the
		/// controller only once a clip has loaded.
		/// </summary>
		private bool _isCameraInfoVisible = Settings.Default.ShowCameraInfo;

		private bool _isShowingAnalyticsDrawingDataOverlay = Settings.Default.ShowAnalyticsDrawingDataOverlay;

		private bool _isShowingSimpleMotionOverlay = Settings.Default.ShowSimpleMotionOverlay;

		private bool _isShowingOpteraImmersivePositionIndicator = Settings.Default.ShowOpteraImmersivePositionIndicator;

		private bool _isUseGpuDecodeEnabled = Settings.Default.UseGpuDecodeEnabled;

		private ExportType _cameraType;

		private bool _snapshotInProgress;

		private ZoomMapViewModel _zoomMapViewModel;

		private bool _isDigitalPtzMode;

		/// <summary>
		/// Streaming message representing the current error
		/// </summary>
		private IStreamErrorMessage _streamErrorMessage = NoErrorStreamMessage.Instance;

		/// <summary>
		/// Streaming message representing the current degraded or unsupported aspect of the streaming.
		/// </summary>
		private IStreamErrorMessage _streamWarningMessage = NoErrorStreamMessage.Instance;

		private ICanPtz _ptz;
		private readonly IDispatcher _dispatcher;

		private IDisposable _gapCheckTimer = Disposable.Empty;

		private IDisposable _timestampSubscription = Disposable.Empty;
		private DateTime _timestamp;

		private ITucsonController _tucsonController;

		private string _rotateGroupHeader;
		private string _rotate0Header;
		private string _rotate1Header;
		private bool _showPartialRotateOptions;
		private bool _showFullRotationOptions;
		private bool _isSelected;
		private CellLayout _cellLayout = CellLayout.All;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportCellViewModel"/> class.
		/// </summary>
		/// <param name="controllerFactory">The tucson controller factory.</param>
		/// <param name="audioPlayer">The audio player.</param>
		/// <param name="clock">The clock.</param>
		/// <param name="schedulerFactory">The scheduler factory.</param>
		public ExportCellViewModel(ITucsonControllerFactory controllerFactory, IAudioPlayer audioPlayer, IClock clock, ICommonGlobalWindowManager globalWindowManager, ISchedulerFactory schedulerFactory, IDispatcher dispatcher)
		{
			// services
			this._controllerFactory = controllerFactory;
			this._audioPlayer = audioPlayer;
			this._clock = clock;
			this._globalWindowManager = globalWindowManager;
			this._schedulerFactory = schedulerFactory;
			this._dispatcher = dispatcher;

			// defaults
			this._isDigitalPtzMode = false;
			this._currentClip = null;
			this._cameraType = ExportType.None;
			// This starts as true so that an empty cell does not show the no-recording adornment
			// before any gap check has run.
			this.IsExistingRecording = true;

			this.AudioViewModel = new ExportAudioViewModel(this._audioPlayer, this);
			this.CellDragCommand = new RelayCommand<DragEventArgs>(this.Cell_Drag);
			this.CellDragLeaveCommand = new RelayCommand<DragEventArgs>(this.Cell_DragLeave);
			this.CellDropCommand = new RelayCommand<DragEventArgs>(this.Cell_Drop);
			this.DisconnectCommand = new AsyncOneAtATimeCommand(this.Cell_Close);
			this.ToggleMaximizeCellCommand = new RelayCommand(this.ExecuteToggleMaximizeCell);
			this.ExitMaximizedCellCommand = new RelayCommand(() => this.IsMaximized = false);
			// Snapshot runs through an async lambda. While one is running, the can-execute check
			// blocks a second one.
			this.TakeSnapshotCommand = new RelayCommand(async () => await this.ExecuteTakeSnapshotCommand(), this.CanExecuteTakeSnapshotCommand);
			this.ToggleDigitalPtzModeCommand = new RelayCommand(this.ExecuteToggleDigitalPtzMode, this.CanExecuteToggleDigitalPtzMode);
			this.DigitalPtzZoomInCommand = new RelayCommand<bool>(this.ExecuteDigitalPtzZoomInCommand);
			this.DigitalPtzZoomOutCommand = new RelayCommand<bool>(this.ExecuteDigitalPtzZoomOutCommand);
			this.DigitalPtzUpCommand = new RelayCommand(this.ExecuteDigitalPtzUpCommand);
			this.DigitalPtzDownCommand = new RelayCommand(this.ExecuteDigitalPtzDownCommand);
			this.DigitalPtzLeftCommand = new RelayCommand(this.ExecuteDigitalPtzLeftCommand);
			this.DigitalPtzRightCommand = new RelayCommand(this.ExecuteDigitalPtzRightCommand);
			this.SetImmersiveCellLayoutCommand = new RelayCommand<CellLayout>(this.ExecuteSetImmersiveCellLayoutCommand);
			this.GetImmersiveCellLayoutCommand = new RelayCommand(() => this.ExecuteGetImmersiveCellLayoutCommand().RunAsync());
			this.RotateCommand = new RelayCommand<VideoRotation>(this.ExecuteRotateCommand);

			// events
			this.PropertyChanged += this.ExportCellViewModel_PropertyChanged;
		}

		/// <summary>
		/// Handles the PropertyChanged event of the ExportCellViewModel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void ExportCellViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only a change of IsExistingRecording matters here. When playback moves into a gap,
			// digital PTZ mode is left.
			if (e.PropertyName.Equals(nameof(this.IsExistingRecording)))
			{
				// if this is no longer an existing recording, exit DigitalPtz mode
				if (!this.IsExistingRecording && this.IsDigitalPtzMode)
				{
					// We occasionally see that videosource stops pushing video frames and by the time we get an event to this effect
					// export plugins might already be removed causing crashes. Let's dispatch this
					this._dispatcher.Dispatch(() => this.ExitDigitalPtzMode());
				}
			}
		}

		/// <summary>
		/// Gets or sets the show partial rotate options.
		/// </summary>
		/// <value>
		/// The show partial rotate options.
		/// </value>
		public bool ShowPartialRotateOptions
		{
			get
			{
				return this._showPartialRotateOptions;
			}

			set
			{
				this.Set(ref this._showPartialRotateOptions, value, false, nameof(this.ShowPartialRotateOptions));
			}
		}

		/// <summary>
		/// Gets or sets the show full rotation options.
		/// </summary>
		/// <value>
		/// The show full rotation options.
		/// </value>
		public bool ShowFullRotationOptions
		{
			get
			{
				return this._showFullRotationOptions;
			}

			set
			{
				this.Set(ref this._showFullRotationOptions, value, false, nameof(this.ShowFullRotationOptions));
			}
		}


		/// <summary>
		/// Gets or sets the rotate group header.
		/// </summary>
		/// <value>
		/// The rotate group header.
		/// </value>
		public string RotateGroupHeader
		{
			get
			{
				return this._rotateGroupHeader;
			}

			set
			{
				this.Set(ref this._rotateGroupHeader, value, false, nameof(this.RotateGroupHeader));
			}
		}

		/// <summary>
		/// Gets or sets the rotate 0 header.
		/// </summary>
		/// <value>
		/// The rotate 0 header.
		/// </value>
		public string Rotate0Header
		{
			get
			{
				return this._rotate0Header;
			}

			set
			{
				this.Set(ref this._rotate0Header, value, false, nameof(this.Rotate0Header));
			}
		}

		/// <summary>
		/// Gets or sets the rotate 1 header.
		/// </summary>
		/// <value>
		/// The rotate 1 header.
		/// </value>
		public string Rotate1Header
		{
			get
			{
				return this._rotate1Header;
			}

			set
			{
				this.Set(ref this._rotate1Header, value, false, nameof(this.Rotate1Header));
			}
		}

		/// <summary>
		/// Gets the id.
		/// </summary>
		public Guid Id { get; } = Guid.NewGuid();

		/// <summary>
		/// Gets a command that will be used when Drag is necessary.
		/// </summary>
		/// <value>
		/// The Cell drag command.
		/// </value>
		public RelayCommand<DragEventArgs> CellDragCommand { get; }

		/// <summary>
		/// Gets a command that will be used when DragLeave is necessary.
		/// </summary>
		/// <value>
		/// The Cell drag leave command.
		/// </value>
		public RelayCommand<DragEventArgs> CellDragLeaveCommand { get; }

		/// <summary>
		/// Gets a command that will be used when Drop is necessary.
		/// </summary>
		/// <value>
		/// The Cell drop command.
		/// </value>
		public RelayCommand<DragEventArgs> CellDropCommand { get; }

		/// <summary>
		/// Gets a command that closes the clip shown in the cell.
		/// </summary>
		/// <value>
		/// The cell disconnect command.
		/// </value>
		public AsyncOneAtATimeCommand DisconnectCommand { get; }

		/// <summary>
		/// Gets a command that toggles maximizing the current VideoCell.
		/// </summary>
		public RelayCommand ToggleMaximizeCellCommand { get; }

		/// <summary>
		/// Gets a command that exits maximized cell mode for the current window.
		/// </summary>
		public RelayCommand ExitMaximizedCellCommand { get; }

		/// <summary>
		/// Gets a command that takes a snapshot of the current video.
		/// </summary>
		public RelayCommand TakeSnapshotCommand { get; }

		/// <summary>
		/// Gets a command that toggles digital PTZ mode.
		/// </summary>
		public RelayCommand ToggleDigitalPtzModeCommand { get; }

		/// <summary>
		/// Gets a command that performs a digital zoom in.
		/// </summary>
		public RelayCommand<bool> DigitalPtzZoomInCommand { get; }

		/// <summary>
		/// Gets a command that performs a digital zoom out.
		/// </summary>
		public RelayCommand<bool> DigitalPtzZoomOutCommand { get; }

		/// <summary>
		/// Gets a command that performs a digital tilt up.
		/// </summary>
		public RelayCommand DigitalPtzUpCommand { get; }

		/// <summary>
		/// Gets a command that performs a digital tilt down.
		/// </summary>
		public RelayCommand DigitalPtzDownCommand { get; }

		/// <summary>
		/// Gets a command that performs a digital pan left.
		/// </summary>
		public RelayCommand DigitalPtzLeftCommand { get; }

		/// <summary>
		/// Gets a command that performs a digital pan right.
		/// </summary>
		public RelayCommand DigitalPtzRightCommand { get; }

		/// <summary>
		/// Gets a command that sets the immersive cell layout.
		/// </summary>
		public RelayCommand<CellLayout> SetImmersiveCellLayoutCommand { get; private set; }

		/// <summary>
		/// Gets a command that gets the immersive cell layout.
		/// </summary>
		public RelayCommand GetImmersiveCellLayoutCommand { get; private set; }

		/// <summary>
		/// Gets a command that rotates the video.
		/// </summary>
		public RelayCommand<VideoRotation> RotateCommand { get; }

		/// <summary>
		/// Occurs when if clip changed.
		/// </summary>
		public event EventHandler<ClipChangedEventArgs> ClipChanged;

		/// <summary>
		/// Occurs when if end reached.
		/// </summary>
		public event EventHandler<EndReachedEventArgs> EndReached;

		/// <summary>
		/// Gets value indicating whether the ui element is shown.
		/// </summary>
		public bool IsShowing { get => this._isShowing; set => this.Set(ref this._isShowing, value, false, nameof(this.IsShowing)); }

		/// <summary>
		/// The tucson controller
		/// </summary>
		public ITucsonController TucsonController
		{
			get
			{
				return this._tucsonController;
			}

			set
			{
				this.Set(ref this._tucsonController, value, false, nameof(this.TucsonController));
			}
		}

		/// <summary>
		/// Gets or sets the VXD overlay panel.
		/// </summary>
		public IElement VxdOverlayPanel
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cell is loading.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return this._isLoading;
			}

			set
			{
				this.Set(ref this._isLoading, value, false, nameof(this.IsLoading));
			}
		}

		/// <summary>
		/// Gets the element creation monitor.
		/// </summary>
		protected ElementCreationMonitor ElementCreationMonitor { get; private set; }

		public ZoomMapViewModel ZoomMapViewModel
		{
			get => this._zoomMapViewModel;
			set
			{
				if (this._zoomMapViewModel != null)
				{
					this._zoomMapViewModel.PropertyChanged -= this.ZoomMapViewModel_PropertyChanged;
				}

				this._zoomMapViewModel = value;
				if (value != null)
				{
					value.PropertyChanged += this.ZoomMapViewModel_PropertyChanged;
				}

				this.NotifyPropertyChanged(nameof(this.ZoomMapViewModel));
			}
		}

		/// <summary>
		/// Each crop of the zoom map is handed on to the overlay panel, as ExitDigitalPtzMode does
		/// with its reset.
		/// </summary>
		private void ZoomMapViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ZoomMapViewModel.CropBounds) && sender is ZoomMapViewModel zoomMap
				&& this.VxdOverlayPanel is OverlayPanel overlayPanel)
			{
				Rect cropBounds = zoomMap.CropBounds;
				overlayPanel.Dispatcher.Invoke(() => overlayPanel.CropBounds = cropBounds);
			}
		}

		public DateTime Timestamp
		{
			get => this._timestamp;
			private set => this.Set(ref this._timestamp, value, false, nameof(this.Timestamp));
		}

		/// <summary>
		/// Gets the clip.
		/// </summary>
		public ExportClipModel CurrentClip
		{
			get
			{
				return this._currentClip;
			}

			private set
			{
				// Each clip counts the cells that view it. The old clip gives up this cell's count
				// before the new clip gains one. Setting the same clip again changes no count.
				if (this._currentClip != value)
				{
					if (this._currentClip != null)
					{
						this._currentClip.CellsViewingCount--;
					}

					this._currentClip = value;
					this.NotifyPropertyChanged(nameof(this.CurrentClip));

					if (this._currentClip != null)
					{
						this._currentClip.CellsViewingCount++;
					}
				}
			}
		}

		public ExportType CameraType
		{
			get => this._cameraType;

			private set => this.Set(ref this._cameraType, value, false, nameof(this.CameraType));
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a maximized cell.
		/// </summary>
		public bool IsMaximized
		{
			get
			{
				return this._isMaximized;
			}

			set
			{
				this.Set(ref this._isMaximized, value, false, nameof(this.IsMaximized));
			}
		}

		/// <summary>
		/// Gets a value indicating whether file is loaded.
		/// </summary>
		public bool IsFileLoaded
		{
			get
			{
				return this.CurrentClip != null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether digital pan tilt zoom view effect is being applied.
		/// </summary>
		public bool IsDigitalPtzMode
		{
			get
			{
				return this._isDigitalPtzMode;
			}

			set
			{
				this.Set(ref this._isDigitalPtzMode, value, false, nameof(this.IsDigitalPtzMode));
			}
		}

		/// <summary>
		/// Gets a value indicating whether digital PTZ is allowed or not.
		/// </summary>
		public bool IsDigitalPtzAllowed
		{
			get
			{
				return this.IsFileLoaded;
			}
		}

		/// <summary>
		/// Gets a value indicating whether IsDragOver.
		/// </summary>
		public bool IsDragOver
		{
			get
			{
				return this._isDragOver;
			}

			set
			{
				this.Set(ref this._isDragOver, value, false, nameof(this.IsDragOver));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the camera info overlay is visible or hidden.
		/// </summary>
		public bool IsCameraInfoVisible
		{
			get
			{
				return this._isCameraInfoVisible;
			}

			set
			{
				this.Set(ref this._isCameraInfoVisible, value, false, nameof(this.IsCameraInfoVisible));
				this.UpdateCameraInfoOverlayVisibility();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show the Analytics drawing data overlay.
		/// </summary>
		public bool IsShowingAnalyticsDrawingDataOverlay
		{
			get
			{
				return this._isShowingAnalyticsDrawingDataOverlay;
			}

			set
			{
				this.Set(ref this._isShowingAnalyticsDrawingDataOverlay, value, false, nameof(this.IsShowingAnalyticsDrawingDataOverlay));
				this.UpdateAnalyticsDrawingDataOverlayVisibility();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show the Simple Motion overlay.
		/// </summary>
		public bool IsShowingSimpleMotionOverlay
		{
			get
			{
				return this._isShowingSimpleMotionOverlay;
			}

			set
			{
				this.Set(ref this._isShowingSimpleMotionOverlay, value, false, nameof(this.IsShowingSimpleMotionOverlay));
				this.UpdateSimpleMotionOverlayVisibility();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show the Optera Immersive Position Indicator.
		/// </summary>
		public bool IsShowingOpteraImmersivePositionIndicator
		{
			get
			{
				return this._isShowingOpteraImmersivePositionIndicator;
			}
			set
			{
				this.Set(ref this._isShowingOpteraImmersivePositionIndicator, value, false, nameof(this.IsShowingOpteraImmersivePositionIndicator));
				this.UpdateOpteraImmersivePositionIndicatorVisibility();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use the GPU for decoding.
		/// </summary>
		public bool IsUseGpuDecodeEnabled
		{
			get
			{
				return this._isUseGpuDecodeEnabled;
			}

			set
			{
				this.Set(ref this._isUseGpuDecodeEnabled, value, false, nameof(this.IsUseGpuDecodeEnabled));
			}
		}

		/// <summary>
		/// Gets a value indicating whether this cell is being played from an existing recording.
		/// </summary>
		public bool IsExistingRecording
		{
			get
			{
				return this._isExistingRecording;
			}
			private set
			{
				this.Set(ref this._isExistingRecording, value, false, nameof(this.IsExistingRecording));
			}
		}

		/// <summary>
		/// Gets the audio view model.
		/// </summary>
		public ExportAudioViewModel AudioViewModel { get; }

		/// <summary>
		/// Gets the frame rate
		/// </summary>
		public Option<float> FrameRate { get; private set; }

		/// <summary>
		/// Tears down everything tied to the current clip and raises ClipChanged with a null clip.
		/// It runs at the start of every load, so it must also work when no clip is loaded.
		/// </summary>
		public async Task ClearClip()
		{
			// Reset stream status
			this.StreamErrorMessage = NoErrorStreamMessage.Instance;
			// Clears the warning too. The error property falls back to the warning, so clearing
			// only the error would leave the old warning showing.
			this.OnWarningCleared();

			// Stop checking for gaps in recording
			this._gapCheckTimer.Dispose();
			this._timestampSubscription.Dispose();

			// Deactivate digital PTZ mode
			this.ExitDigitalPtzMode();

			// Stop audio
			await this.AudioViewModel.Reset();

			// A null controller gives a completed task, so this await also works when no clip was
			// loaded.
			await (this.TucsonController?.DisposeAsync() ?? Task.CompletedTask);
			this.TucsonController = null;

			// Reset frame rate
			this.FrameRate = default(Option<float>);

			// Clear current clip
			this.CurrentClip = null;

			// Update visibility of certain UI controls
			this.NotifyPropertyChanged("IsFileLoaded");
			this.NotifyPropertyChanged("IsDigitalPtzAllowed");
			this.ToggleDigitalPtzModeCommand.RaiseCanExecuteChanged();

			UpdateContextMenu();

			this.OnClipChanged(new ClipChangedEventArgs(null, this.Id));
		}

		/// <summary>
		/// Loads the clip.
		/// </summary>
		/// <param name="exportClip">The export clip model.</param>
		/// <returns>A task representing the load operation.</returns>
		public async Task LoadClip(ExportClipModel exportClip)
		{
			try
			{
				this.IsLoading = true;
				// The previous clip's controller, timers and audio are released before the new one
				// is built.
				await this.ClearClip();

				// The overlay panel must be visible for the load and existing-recording adornments
				// to show.
				this.SetOverlayPanelVisible();

				this.CurrentClip = exportClip;
				ClipChangedEventArgs args = new ClipChangedEventArgs(this.CurrentClip, this.Id);

				// Allow external clients to add various parameters
				this.OnClipChanged(args);

				if (args.AddPlayParameter == null)
				{
					// The throw leaves CurrentClip already set to the new clip. IsLoading is still
					// reset by the finally block.
					throw new InvalidOperationException($"No parameter for adding the stream was assigned.");
				}

				PlayParameter playParameter = args.AddPlayParameter;

				// Start new video stream.
				PipelineType pipelineType = exportClip.Metadata.GetPipelineType();
				VideoEndPoint videoEndPoint = new VideoEndPoint(exportClip.VideoUri.ToUncorruptedString());
				VideoConfiguration videoConfig = new VideoConfiguration(pipelineType, streamingMethod: ProtocolType.File, useGpuDecode: this.IsUseGpuDecodeEnabled, connectionSpeed: ServerConnectionBandwidth.Broadband);

				// The monitor is created and given the overlay panel before the controller is
				// built, because the controller takes the monitor as a parameter.
				this.ElementCreationMonitor = new ElementCreationMonitor();
				this.ElementCreationMonitor.OnCreated(this.VxdOverlayPanel);

				bool hasAudio = exportClip.Metadata.HasAudio;
				// Audio output is given only when the clip metadata says the clip has audio.
				// Otherwise null is passed.
				this.TucsonController = this._controllerFactory.CreateForXportPlayer(this.ElementCreationMonitor, videoEndPoint, playParameter, this, hasAudio ? this._audioPlayer : null, videoConfig);

				this.UpdateTimestampSubscription();

				// The zoom map is created after the controller because its snapshotter wraps the
				// controller. It must also exist before InitPtz, because the digital PTZ takes it.
				this.ZoomMapViewModel = new ZoomMapViewModel();
				var snapshotter = new Snapshotter(this.TucsonController, null);
				this.ZoomMapViewModel.Snapshotter = snapshotter;

				// CameraType must be set before InitPtz and UpdateContextMenu. Both branch on it.
				this.CameraType = exportClip.Metadata.GetExportType();

				InitPtz();

				this.NotifyPropertyChanged(nameof(this.IsFileLoaded));
				this.NotifyPropertyChanged(nameof(this.IsDigitalPtzAllowed));
				UpdateContextMenu();

				// Initialize video and audio elements
				// Do this after audio and video are initialized so the volume initializes correctly.
				try
				{
					await this.AudioViewModel.Initialize(exportClip, playParameter);
				}
				catch (Exception exc)
				{
					Log.Error("Problem initializing audio.", exc);
				}

				// Overlays are applied after InitPtz. The Optera position indicator is set only
				// when Ptz is a PtzOptera.
				this.UpdateOverlayVisibility();

				// Start checking for gaps in recording
				IScheduler eventLoop = this._schedulerFactory.GetNewThreadScheduler(nameof(ExportCellViewModel) + "." + nameof(this.LoadClip));
				// The periodic gap check runs on a new thread scheduler, not the UI thread.
				this._gapCheckTimer = Scheduler.SchedulePeriodic(eventLoop, GAP_CHECK_INTERVAL, this.GapCheck);
				// An immediate check sets IsExistingRecording right away instead of one interval
				// later.
				this.GapCheck();
			}
			finally
			{
				this.IsLoading = false;
			}
		}

		private void InitPtz()
		{

			// Picks the PTZ implementation by export type. Optera gets immersive layout control,
			// Evolution and Fisheye share one implementation, and every other type uses digital
			// PTZ over the zoom map.
			switch (this._cameraType)
			{
				case ExportType.Optera:
					{
						var optera = new PtzOptera(this);
						this.Ptz = optera;

						// Set the immersive cell layout to the default - automatically
						optera.SetImmersiveCellLayout(CellLayout.All).RunAsync();

						break;
					}
				case ExportType.Evolution:
				case ExportType.Fisheye:
					this.Ptz = new PtzEvolution(this);
					break;

				default:
					// Default XPORT Player PTZ implementation (digital emulated PTZ)
					this.Ptz = new PtzDigital(this, this.ZoomMapViewModel);
					break;
			}
		}

		private void OnTimestampReceived(StreamTime streamTime)
		{
			// Repeated timestamps are ignored, so EndReached is raised once for each distinct
			// timestamp at or past the clip end, not for every message.
			if (this.CurrentClip == null || this.Timestamp == streamTime.Time.ToDateTimeUtc())
			{
				return;
			}

			this.Timestamp = streamTime.Time.ToDateTimeUtc();

			ClipMetadata metadata = this.CurrentClip.Metadata;
			// Reaching or passing the metadata EndTime counts as the end of the clip.
			if (this.Timestamp >= metadata.EndTime)
			{
				this.EndReached?.Invoke(this, new EndReachedEventArgs(this.CurrentClip));
			}
		}

		/// <summary>
		/// Gap Check and update "Existing Recording" AdornedControl as needed
		/// </summary>
		private void GapCheck()
		{
			// Check to see if the video is in a gap and update the image accordingly.
			this.IsExistingRecording = this.IsCurrentPlayTimeWithinClip();
			// The PTZ button's test reads the same play time, so it is re-run with each check.
			this._dispatcher.Dispatch(() => this.ToggleDigitalPtzModeCommand.RaiseCanExecuteChanged());
		}

		/// <summary>
		/// Toggles overlay visibility over video image.
		/// </summary>
		private void UpdateOverlayVisibility()
		{
			this.UpdateCameraInfoOverlayVisibility();
			this.UpdateAnalyticsDrawingDataOverlayVisibility();
			this.UpdateSimpleMotionOverlayVisibility();
			this.UpdateOpteraImmersivePositionIndicatorVisibility();
		}

		private void UpdateCameraInfoOverlayVisibility()
		{
			this.TucsonController?.SetOverlayVisibility(this.IsCameraInfoVisible, true);
		}

		private void UpdateAnalyticsDrawingDataOverlayVisibility()
		{
			this.TucsonController?.ShowAnalyticsDrawingDataOverlay(this.IsShowingAnalyticsDrawingDataOverlay);
		}

		private void UpdateSimpleMotionOverlayVisibility()
		{
			this.TucsonController?.ShowSimpleMotionOverlay(this.IsShowingSimpleMotionOverlay);
		}

		private void UpdateOpteraImmersivePositionIndicatorVisibility()
		{
			if (this.Ptz is PtzOptera optera)
			{
				optera.SetImmersivePositionIndicator(this.IsShowingOpteraImmersivePositionIndicator).RunAsync();
			}
		}

		public async void OnOut()
		{
			Log.Debug($"Video out for TucsonController {this.TucsonController?.Id}.");

			// Reset stream error.
			this.StreamErrorMessage = NoErrorStreamMessage.Instance;

			// The frame rate is fetched only while it is unknown or zero, so only the first
			// video-out after a load queries the controller. ClearClip resets the frame rate to
			// empty for the next clip.
			if (this.FrameRate.ValueOr(0) == 0)
			{
				// Update FrameRate
				await this.TucsonController.UpdateVideoInformation(CancellationToken.None);
				VideoDetail videoDetail = this.TucsonController.GetVideoDetail();
				float? frameRate = videoDetail?.FrameRate;
				// If the video detail or its frame rate is null, FrameRate becomes None, and the
				// next video-out tries again.
				this.FrameRate = frameRate.HasValue ? (Option<float>)frameRate.Value : Option<float>.None;
			}
		}

		public void OnWarning(StreamError w, VideoInfo info, DecoderBase db)
		{
			this.StreamWarningMessage = new AdHocStreamErrorMessage(w);
		}

		public void OnWarningCleared()
		{
			this.StreamWarningMessage = NoErrorStreamMessage.Instance;
		}

		public void OnVideoCellChange(double aspectRatio)
		{
		}

		public void OnDegraded(VideoDegradedMessage message)
		{
			Log.Debug($"Stream degraded for TucsonController {this.TucsonController?.Id}. " +
				$"New quality = {message.CurrentVideoQuality}");
		}

		/// <summary>
		/// Gets or sets error message represented by the stream error.
		/// </summary>
		public IStreamErrorMessage StreamErrorMessage
		{
			get
			{
				// Prefer errors over warnings
				return this._streamErrorMessage == NoErrorStreamMessage.Instance ? this._streamWarningMessage : this._streamErrorMessage;
			}

			set
			{
				this.Set(ref this._streamErrorMessage, value, false, nameof(this.StreamErrorMessage));
			}
		}

		/// <summary>
		/// Gets or sets warning message represented by the most recent streaming message.
		/// </summary>
		public IStreamErrorMessage StreamWarningMessage
		{
			get
			{
				return this._streamWarningMessage;
			}
			set
			{
				// The shown value is captured before the change. StreamErrorMessage depends on the
				// warning, so a change in what is shown must be announced separately.
				IStreamErrorMessage currentError = this.StreamErrorMessage;
				this.Set(ref this._streamWarningMessage, value, false, nameof(this.StreamWarningMessage));
				if (currentError != this.StreamErrorMessage)
				{
					this.NotifyPropertyChanged(nameof(this.StreamErrorMessage));
				}
			}
		}

		public Task OnError(BasicStreamErrorMessage message)
		{
			Log.Debug($"Error received for TucsonController {this.TucsonController?.Id}. " +
				$"Error = {message.StreamError}");

			// If the error comes from the old stream, simply stop the audio.
			if (message.StreamError == StreamError.InvalidFile ||
				!this.IsCurrentPlayTimeWithinClip())
			{
				this.AudioViewModel.Stop();
			}
			else
			{
				this.StreamErrorMessage = message;
				// Only recoverable errors start a recovery attempt, and the handler runs on the UI
				// scheduler.
				if (message.IsRecoverable)
				{
					var strategy = new StreamErrorHandler(this, message.Info, _schedulerFactory.GetUIScheduler());
					strategy.AttemptRecovery();
				}
			}

			return Task.CompletedTask;
		}

		public void OnRebufferingStarted(Instant time)
		{
		}

		public void OnBufferingPercentChange(int percentBuffered)
		{
		}

		public bool IsValidMessageRecipient(int videoId)
		{
			// This dereferences the controller, so it is only valid while a clip is loaded.
			return this.TucsonController.IsValidForVideoId(videoId);
		}

		/// <summary>
		/// Implements the interface that handles when a thumbnail item is dragged over the cell.
		/// </summary>
		/// <param name="e">Event Arguments.</param>
		private void Cell_Drag(DragEventArgs e)
		{
			// Only dragged ExportClipModel data is accepted. Anything else shows the no-drop
			// cursor and leaves the highlight unchanged.
			if (e.Data.GetDataPresent(typeof(ExportClipModel)))
			{
				e.Effects = DragDropEffects.Copy;
				this.IsDragOver = true;
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
		}


		/// <summary>
		/// Implements the interface that handles when a thumbnail item would no longer be dropped into the cell.
		/// </summary>
		/// <param name="e">Event Arguments.</param>
		private void Cell_DragLeave(DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ExportClipModel)))
			{
				e.Effects = DragDropEffects.Copy;
				this.IsDragOver = false;
			}
		}

		/// <summary>
		/// Implements the interface that handles when a thumbnail item was dropped into the cell.
		/// </summary>
		/// <param name="e">Event Arguments.</param>
		private async void Cell_Drop(DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ExportClipModel)))
			{
				var exportClip = (ExportClipModel)e.Data.GetData(typeof(ExportClipModel));
				// The drop waits for the whole load, so the highlight is cleared only after
				// loading ends.
				await this.LoadClip(exportClip);
				e.Effects = DragDropEffects.Copy;
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}

			this.IsDragOver = false;
		}

		protected virtual void OnClipChanged(ClipChangedEventArgs args)
		{
			this.ClipChanged?.Invoke(this, args);
		}

		/// <summary>
		/// Closes the clip displayed in the cell.
		/// </summary>
		private async Task Cell_Close()
		{
			// The cell leaves maximized mode before its clip is cleared.
			this.IsMaximized = false;
			await this.ClearClip();

			// Ensure a final ClipChanged event is raised when the cell is closed
			this.OnClipChanged(new ClipChangedEventArgs(null, this.Id));
			this._gapCheckTimer.Dispose();
		}

		/// <summary>
		/// Errors from updating the crop bounds are ignored, so leaving PTZ mode always goes on to
		/// stop the picture-in-picture.
		/// </summary>
		private void UpdateCropBounds(Point center)
		{
			try
			{
				this.ZoomMapViewModel?.UpdateCropBounds(center);
			}
			catch (Exception)
			{
			}
		}

		private void ExecuteDigitalPtzZoomInCommand(bool zoomContinuous)
		{
			// The PTZ move commands do nothing unless digital PTZ mode is on.
			if (!this.IsDigitalPtzMode)
			{
				return;
			}

			this.Ptz?.ZoomIn(zoomContinuous);
		}

		private void ExecuteDigitalPtzZoomOutCommand(bool zoomContinuous)
		{
			if (!this.IsDigitalPtzMode)
			{
				return;
			}
			this.Ptz?.ZoomOut(zoomContinuous);
		}

		private void ExecuteDigitalPtzUpCommand()
		{
			if (!this.IsDigitalPtzMode)
			{
				return;
			}
			this.Ptz?.TiltUp();
		}

		private void ExecuteDigitalPtzDownCommand()
		{
			if (!this.IsDigitalPtzMode)
			{
				return;
			}
			this.Ptz?.TiltDown();
		}

		private void ExecuteDigitalPtzLeftCommand()
		{
			if (!this.IsDigitalPtzMode)
			{
				return;
			}
			this.Ptz?.PanLeft();
		}

		private void ExecuteDigitalPtzRightCommand()
		{
			if (!this.IsDigitalPtzMode)
			{
				return;
			}
			this.Ptz?.PanRight();
		}

		/// <summary>
		/// Enters digital pan tilt zoom mode if possible
		/// </summary>
		private void EnterDigitalPtzMode()
		{
			// Only if we have loaded a clip
			if (!this.IsFileLoaded || this.ZoomMapViewModel == null)
			{
				this.IsDigitalPtzMode = false;
				return;
			}

			this.IsDigitalPtzMode = this.IsDigitalPtzAllowed;
			// The picture-in-picture and its snapshot timer are used only for Default cameras.
			// Other types rely on their own PTZ.
			if (this.IsDigitalPtzMode && this.CameraType == ExportType.Default)
			{
				// Start the timer for the picture-in-picture
				this.ZoomMapViewModel.ShowPictureInPicture = true;
				this.ZoomMapViewModel.StartSnapShotTimer();
			}
		}

		/// <summary>
		/// Exits digital pan tilt zoom mode.
		/// </summary>
		private void ExitDigitalPtzMode()
		{
			if (!this.IsFileLoaded)
			{
				this.IsDigitalPtzMode = false;
				return;
			}

			this.IsDigitalPtzMode = false;

			// Update the OverlayPanel CropBounds
			if (this.VxdOverlayPanel is OverlayPanel overlayPanel)
			{
				// The crop bounds are set through the panel's own dispatcher, because this method
				// can be reached from a dispatched callback. Rect(0,0,1,1) is the whole frame in
				// normalized units.
				overlayPanel.Dispatcher.Invoke(() => overlayPanel.CropBounds = new Rect(0, 0, 1, 1));
			}

			// Reset the visualization and stop the pip.
			if (this.ZoomMapViewModel != null)
			{
				this.ZoomMapViewModel.CropBounds = new Rect(0, 0, 1, 1);
				// A zoom level of 1 together with full-frame bounds puts the view back to
				// unzoomed, centred at (0.5, 0.5).
				this.ZoomMapViewModel.ZoomLevel = 1;
				this.UpdateCropBounds(this.ZoomMapViewModel.CropBounds.GetCenter());
				this.ZoomMapViewModel.StopSnapShotTimer();
				this.ZoomMapViewModel.ShowPictureInPicture = false;
			}
		}

		/// <summary>
		/// Returns true if digital PTZ can be toggled, and false otherwise.
		/// </summary>
		/// <returns>True if digital PTZ can be toggled, and false otherwise.</returns>
		private bool CanExecuteToggleDigitalPtzMode()
		{
			// We will allow digital PTZ when currentTime <= duration. This makes checking if
			// we are in a gap or not work and allows signalling that no video is available
			// for another notification.
			return this.IsCurrentPlayTimeWithinClip();
		}

		private void ExecuteToggleDigitalPtzMode()
		{
			if (!this.IsFileLoaded)
			{
				return;
			}

			if (this.IsDigitalPtzMode)
			{
				this.ExitDigitalPtzMode();
			}
			else
			{
				this.EnterDigitalPtzMode();
			}
		}

		/// <summary>
		/// Toggles between showing this cell as maximized or non-maximized.
		/// </summary>
		private void ExecuteToggleMaximizeCell()
		{
			// With no file loaded the cell can still be un-maximized but not maximized.
			if (!this.IsFileLoaded && !this.IsMaximized)
			{
				return;
			}

			this.IsMaximized = !this.IsMaximized;
		}

		/// <summary>
		/// Sets the overlay panel visible. This is required to show the FileLoadAdornment and
		/// the ExistingRecordingAdornment.
		/// </summary>
		private void SetOverlayPanelVisible()
		{
			if (!(this.VxdOverlayPanel is OverlayPanel overlayPanel))
			{
				return;
			}

			overlayPanel.IsHidden = false;
		}

		/// <summary>
		/// Determines whether the current aggregate play time is between the start and end time of the cell's
		/// current <see cref="ExportClipModel"/>.
		/// </summary>
		/// <returns><code>true</code> if the current aggregate play time is within the cell's
		/// current <see cref="ExportClipModel"/>; <code>false</code> otherwise.</returns>
		private bool IsCurrentPlayTimeWithinClip()
		{
			// With no controller or clip this returns false, so gap checks mark the cell as not an
			// existing recording.
			if (this.TucsonController == null ||
				this.CurrentClip == null)
			{
				return false;
			}

			IPlayParameter playParameter = this.TucsonController.PlaybackController.LastRequestedPlayParameter;
			// The current time comes from the last requested play parameter and the clock, not
			// from a decoded frame.
			Instant currentInstant = playParameter.GetCurrentPlaybackTime(this._clock);
			return currentInstant.ToDateTimeUtc()
				.IsBetween(this.CurrentClip.Metadata.StartTime, this.CurrentClip.Metadata.EndTime);
		}

		/// <summary>
		/// Returns true if the snapshot tool is in a state where more snapshots can be taken. False otherwise
		/// </summary>
		/// <returns>true/false if a snapshot can be executed.</returns>
		private bool CanExecuteTakeSnapshotCommand()
		{
			return !this._snapshotInProgress;
		}

		/// <summary>
		/// Takes a snapshot from tucson controller.
		/// </summary>
		public Task<SnapshotInfo> TakeSnapshot(CancellationToken cancelTok)
		{
			// With no controller the result is null, which leads the caller to show the failure
			// dialog.
			if (this.TucsonController == null)
			{
				return Task.FromResult<SnapshotInfo>(null);
			}

			return this.TucsonController.TakeStreamSnapshot(cancelTok);
		}

		/// <summary>
		/// Saves the snapshot.
		/// </summary>
		/// <param name="snapshot">The snapshot.</param>
		/// <param name="savePath">The save path.</param>
		public void SaveSnapshot(BitmapSource snapshot, string savePath)
		{
			BitmapEncoder encoder = new PngBitmapEncoder();
			BitmapFrame bitmapFrame = BitmapFrame.Create(snapshot);
			encoder.Frames.Add(bitmapFrame);

			using (FileStream stream = File.OpenWrite(savePath))
			{
				encoder.Save(stream);
			}
		}

		/// <summary>
		/// Executes the take snapshot command.
		/// </summary>
		private async Task ExecuteTakeSnapshotCommand()
		{
			this._snapshotInProgress = true;
			this.TakeSnapshotCommand.RaiseCanExecuteChanged();

			try
			{
				var cancelTokSrc = new CancellationTokenSource();
				SnapshotInfo snapshotInfo = null;

				// Start this now, but it doesn't 'await' until further below.
				Task<SnapshotInfo> snapshotTask = this.TakeSnapshot(cancelTokSrc.Token);

				// Wait for snapshot or timeout.
				Task result = await Task.WhenAny(snapshotTask,
					Task.Delay(MAX_SNAPSHOT_WAIT_MS, cancelTokSrc.Token));

				// Kill task creating timeout.
				cancelTokSrc.Cancel();
				if (result == snapshotTask)
				{
					// Take(await) from snapshotTask or throw exception if it failed.
					snapshotInfo = snapshotTask.Result;
				}
				else
				{
					// Timeout occurred.
					throw new Exception("Timeout fetching snapshot");
				}

				if (snapshotInfo != null && File.Exists(snapshotInfo.Path))
				{
					var uri = new Uri(snapshotInfo.Path);
					// Text after the first '#' plus one more character is used as the name. For
					// example, "4# Lobby" gives "Lobby". A name without "# " is used whole.
					var cameraName = this.CurrentClip.DisplayName.Contains("# ")
						? this.CurrentClip.DisplayName.Substring(this.CurrentClip.DisplayName.IndexOf('#') + 2)
						: this.CurrentClip.DisplayName;

					var snapshot = new BitmapImage();
					snapshot.BeginInit();
					// OnLoad reads the whole file now, which releases it so the delete below can
					// succeed. Freezing lets the image be used across threads.
					snapshot.CacheOption = BitmapCacheOption.OnLoad;
					snapshot.UriSource = uri;
					snapshot.EndInit();
					if (snapshot.CanFreeze)
					{
						snapshot.Freeze();
					}

					BitmapSource snapShotSource = Snapshotter.DrawOverlayOnImage(snapshot, cameraName, snapshotInfo.Time, null);

					var snapshotTime = Convert.ToString(
						_localTimestampLabelValueConverter.Convert(snapshotInfo.Time, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture)
					);

					var filePath = Path.GetDirectoryName(snapshotInfo.Path);
					// Characters not allowed in Windows file names become '.', so a time of
					// "10:15:30" appears as "10.15.30".
					var fileName = Regex.Replace($"{cameraName}_{snapshotTime}", @"[\\\/:\*\?""<>|]", ".") + ".png";
					var finalSavePath = filePath + "\\" + fileName;

					this.SaveSnapshot(snapShotSource, finalSavePath);
					// Opens the saved PNG with the shell's default handler.
					Process.Start(finalSavePath);

					// The raw snapshot file is deleted once the version with the overlay has been
					// saved beside it.
					File.Delete(snapshotInfo.Path);
				}
				else
				{
					this._globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ExportPlayer_SnapshotFailedTitle, PhoenixStrings.ExportPlayer_SnapshotFailedText));
				}
			}
			catch (Exception exc)
			{
				Log.DebugException(exc);
				this._globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ExportPlayer_SnapshotFailedTitle, PhoenixStrings.ExportPlayer_SnapshotFailedText));
			}
			finally
			{
				// This always runs, so a timeout or failure never leaves snapshots blocked.
				this._snapshotInProgress = false;
				this.TakeSnapshotCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Cleanup any item that is contained by this instance.
		/// </summary>
		public override void Cleanup()
		{
			this._timestampSubscription.Dispose();
			this.PropertyChanged -= this.ExportCellViewModel_PropertyChanged;
			base.Cleanup();
		}

		private void UpdateTimestampSubscription()
		{
			this._timestampSubscription.Dispose();
			// Timestamp is reset to tick zero so that the first timestamp after a load is never
			// treated as a repeat.
			this.Timestamp = new DateTime(0);

			if (this.TucsonController == null)
			{
				return;
			}

			this._timestampSubscription = this._controllerFactory.TimestampProvider.Subscribe(this.TucsonController.Id, this.OnTimestampReceived);
		}

		/// <summary>
		/// Gets or sets the cell layout.
		/// </summary>
		public CellLayout CellLayout
		{
			get
			{
				return this._cellLayout;
			}

			set
			{
				this.Set(ref this._cellLayout, value, false, nameof(this.CellLayout));
			}
		}

		/// <summary>
		/// Gets a value indicating whether the cell is selected or not
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}

			set
			{
				this.Set(ref this._isSelected, value, false, nameof(this.IsSelected));
			}
		}

		internal ICanPtz Ptz { get => this._ptz; set => this._ptz = value; }

		private void ExecuteSetImmersiveCellLayoutCommand(CellLayout cellLayout)
		{
			if (this._cellLayout == cellLayout)
			{
				Log.Debug($"Cell Layout already set to {cellLayout}");
				return;
			}

			Log.Debug($"Setting Cell Layout to {cellLayout}...");

			try
			{
				// A new PtzOptera is built for each call, whatever the camera type. Errors are
				// logged and not shown to the user.
				var optera = new PtzOptera(this);
				optera.SetImmersiveCellLayout(cellLayout).RunAsync();
				this.CellLayout = cellLayout;
			}
			catch (Exception e)
			{
				Log.WarnException("Exception while setting the cell layout", e);
			}
		}

		private void ExecuteRotateCommand(VideoRotation rotation)
		{
			this.TucsonController?.Rotate(rotation);
		}

		private async Task ExecuteGetImmersiveCellLayoutCommand()
		{
			Log.Debug("Getting Cell Layout...");

			try
			{
				var optera = new PtzOptera(this);

				// The layout is updated only when the camera returns a value. An empty result
				// leaves the current layout unchanged.
				Option<CellLayout> result = await optera.GetImmersiveCellLayout();
				if (result.HasValue)
				{
					this.CellLayout = result.Value;
					Log.Debug($"Got Cell Layout {this.CellLayout}");
				}
			}
			catch (Exception e)
			{
				Log.WarnException("Exception while getting the cell layout", e);
			}
		}

		/// <summary>
		/// Updates the context menu using the current export file
		/// </summary>
		private void UpdateContextMenu()
		{
			// Rotate options are hidden for Evolution and Optera. Full rotation is offered only
			// for Default, and Fisheye labels the options as ceiling and wall orientation.
			this.ShowPartialRotateOptions =
				this.IsFileLoaded
				&& this._cameraType != ExportType.Evolution
				&& this._cameraType != ExportType.Optera;

			this.ShowFullRotationOptions =
				this.ShowPartialRotateOptions
				&& this._cameraType == ExportType.Default;

			this.RotateGroupHeader = this._cameraType == ExportType.Fisheye
				? PhoenixStrings.OrientationContextMenuHeader
				: PhoenixStrings.RotateContextMenuHeader;

			this.Rotate0Header = this._cameraType == ExportType.Fisheye
				? PhoenixStrings.CeilingContextMenuHeader
				: PhoenixStrings.Rotate0ContextMenuHeader;

			this.Rotate1Header = this._cameraType == ExportType.Fisheye
				? PhoenixStrings.WallContextMenuHeader
				: PhoenixStrings.Rotate90ContextMenuHeader;
		}

		public void OnLineCountersChanged(System.Collections.Generic.IList<string> changedCounterIds)
		{
		}
	}
}
