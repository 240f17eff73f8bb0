/*
 * Holds the advanced-analytics overlay state for one video cell. Initialize loads analytic
 * behaviors from the data source's analytic configs when licensing and video quality allow it. It
 * then builds an id lookup and a filtered collection view. UpdateVisibilities,
 * OnLineCountersChanged and OnVideoCellChange feed later changes in. The view filter shows only
 * resettable counters that share a preset with the most recently matched changed counter, and only
 * while every reset condition holds. A scale factor, derived from the window size against the
 * designer resolution, rescales the designer resolution and every behavior, and view refreshes
 * pass through a 100 ms action delayer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Common.Analytics;
using Dranetia.Phoenix.Common.Components.ObjectDetectionDesignerControl.Models;

namespace Dranetia.Phoenix.UI.Cell.Analytics
{
	public class VideoCellAdvancedAnalyticsHelper : NotifyPropertyChangedBase
	{
		/// <summary>
		/// Initialize keeps only behaviors of these types when it converts the analytic configs.
		/// </summary>
		private static readonly AnalyticBehaviorType[] SUPPORTED_ANALYTIC_BEHAVIOR_TYPES = { AnalyticBehaviorType.Zone, AnalyticBehaviorType.Counter, AnalyticBehaviorType.OrientationClassification };

		#region Local Variables / Properties / Events
		public ICommand UpdateScaleFactorCommand { get; }

		/// <summary>
		/// Starts at 1.0, so the designer resolution equals the original until a window size is
		/// known; the setter rescales only when the value actually changes.
		/// </summary>
		private double _scaleFactor = 1.0;
		public double ScaleFactor
		{
			get => _scaleFactor;
			private set
			{
				if (Set(ref _scaleFactor, value))
				{
					UpdateScaleFactors();
				}
			}
		}

		private List<AnalyticBehaviorModel> _analyticBehaviors = new List<AnalyticBehaviorModel>();
		public List<AnalyticBehaviorModel> AnalyticBehaviors
		{
			get => _analyticBehaviors;
			private set => Set(ref _analyticBehaviors, value);
		}

		private ListCollectionView _analyticBehaviorsView;
		public ListCollectionView AnalyticBehaviorsView
		{
			get => _analyticBehaviorsView;
			private set => Set(ref _analyticBehaviorsView, value);
		}

		private Size _designerResolution = Size.Empty;
		public Size DesignerResolution
		{
			get => _designerResolution;
			private set => Set(ref _designerResolution, value);
		}

		/// <summary>
		/// Unscaled resolution from the configs. It stays Size.Empty when the configs give a
		/// non-positive width or height, and that disables scaling both in UpdateScaleFactors and
		/// in OnVideoCellChange.
		/// </summary>
		private Size _designerResolutionOriginal = Size.Empty;

		private bool _isAdvancedAnalyticsLicensed = false;
		private bool _hasOnvifAnalytics = false;
		private bool _areZoneOverlaysVisible = false;
		private bool _areCounterOverlaysVisible = false;
		private bool _isLive = false;
		private bool _isPtzCamera = false;
		/// <summary>
		/// Ids of the behaviors sharing the preset of the matched changed counter; the view filter
		/// shows a counter only if its id is in here.
		/// </summary>
		private List<String> _activeCounterIds = new List<String>();
		/// <summary>
		/// Latest list from OnLineCountersChanged, kept so that Initialize can match it against the
		/// newly loaded behaviors.
		/// </summary>
		private IList<String> _changedCounterIds = new List<String>();
		/// <summary>
		/// Rebuilt in Initialize; ToDictionary throws if two behaviors share an id.
		/// </summary>
		private Dictionary<String, AnalyticBehaviorModel> _analyticBehaviorsById = new Dictionary<String, AnalyticBehaviorModel>();
		private readonly IActionDelayer _refreshDelayer;

		public Boolean IsPtzCamera
		{
			get => _isPtzCamera;
			private set => Set(ref _isPtzCamera, value);
		}

		/// <summary>
		/// True while Initialize runs. It keeps ShouldDrawOverlays false and stops
		/// OnLineCountersChanged from recomputing the active counters.
		/// </summary>
		private Boolean _isInitializing = false;
		private Boolean _showResetCountOverlays = false;

		public Boolean ShowResetCountOverlays
		{
			get => _showResetCountOverlays;
			set => Set(ref _showResetCountOverlays, value);
		}

		private VideoRotation _videoRotation = VideoRotation.NONE;
		public VideoRotation VideoRotation
		{
			get => _videoRotation;
			set => Set(ref _videoRotation, value);
		}

		private VideoAspectRatioMode _aspectRatioMode = VideoAspectRatioMode.Unknown;
		public VideoAspectRatioMode AspectRatioMode
		{
			get => _aspectRatioMode;
			set => Set(ref _aspectRatioMode, value);
		}

		private CameraPtzStatus _ptzStatus;
		private Boolean _shouldDrawOverlays;

		/// <summary>
		/// Zero means not yet known, and ShouldDrawOverlays stays false until a positive ratio
		/// arrives.
		/// </summary>
		private Double _videoAspectRatio = 0;
		private bool _isDisplayedOnEnhancedDecoder;

		public Boolean ShouldDrawOverlays
		{
			get => _shouldDrawOverlays;
			set => Set(ref _shouldDrawOverlays, value);
		}

		public Double VideoAspectRatio
		{
			get => _videoAspectRatio;
			set
			{
				if (Set(ref _videoAspectRatio, value))
				{
					UpdateShouldDrawOverlays();
				}
			}
		}

		#endregion

		#region Constructor

		public VideoCellAdvancedAnalyticsHelper(ISchedulerFactory schedulerFactory)
		{
			_refreshDelayer = schedulerFactory.GetActionDelayer(TimeSpan.FromMilliseconds(100), false, true);

			UpdateScaleFactorCommand = new RelayCommand<DependencyPropertyChangedEventArgs>(ExecuteUpdateScaleFactorCommand);
			// ResetCountCommand is declared further down but must be assigned here because it is
			// get-only.
			ResetCountCommand = new AsyncDelegateCommand<CounterAnalyticBehaviorModel>(ExecuteResetCountCommand);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The finally block runs even if fetching the configs throws. The helper then still ends
		/// with a consistent, possibly empty, behavior list, lookup and view, while the exception
		/// reaches the caller.
		/// </summary>
		internal async Task Initialize(ISerDataSource serDataSource, bool isAdvancedAnalyticsLicensed, bool videoQualitySupportsAdvancedAnalytics, bool hasOnvifAnalytics = false)
		{
			_isInitializing = true;
			_isAdvancedAnalyticsLicensed = isAdvancedAnalyticsLicensed;
			_hasOnvifAnalytics = hasOnvifAnalytics;
			List<AnalyticBehaviorModel> analyticBehaviors = new List<AnalyticBehaviorModel>();
			try
			{
				// Clearing the list and view first means bindings see an empty state while the
				// asynchronous fetch is pending.
				AnalyticBehaviors = new List<AnalyticBehaviorModel>();
				AnalyticBehaviorsView = null;
				_designerResolutionOriginal = Size.Empty;
				IsPtzCamera = serDataSource.IsPTZ;

				if (isAdvancedAnalyticsLicensed && videoQualitySupportsAdvancedAnalytics)
				{
					ISerAnalyticConfigs serAnalyticConfigs = await serDataSource.GetAnalyticConfigsAsync();
					if (serAnalyticConfigs != null)
					{
						DNNAnalyticSessionModel dnnAnalyticSessionModel = serAnalyticConfigs.AnalyticConfigs.ToDNNAnalyticSessionModel(SUPPORTED_ANALYTIC_BEHAVIOR_TYPES, AnalyticDataType.Free);
						// The local list is what the finally block publishes and indexes, so it
						// replaces the AnalyticBehaviors assignment on the next line.
						analyticBehaviors.AddRange(dnnAnalyticSessionModel.AnalyticBehaviors);
						AnalyticBehaviors = dnnAnalyticSessionModel.AnalyticBehaviors.ToList();

						// For example, a DesignerXResolution of 0 leaves the original resolution
						// empty, so no scaling is applied later.
						if (dnnAnalyticSessionModel.DesignerXResolution <= 0 || dnnAnalyticSessionModel.DesignerYResolution <= 0)
						{
							_designerResolutionOriginal = Size.Empty;
						}
						else
						{
							_designerResolutionOriginal = new Size(dnnAnalyticSessionModel.DesignerXResolution, dnnAnalyticSessionModel.DesignerYResolution);
						}
						Log.Debug($"AnalyticBehaviorsCount={AnalyticBehaviors.Count}, DesignerResolution={_designerResolutionOriginal}");
					}
				}
			}
			finally
			{
				DesignerResolution = _designerResolutionOriginal;
				AnalyticBehaviors = analyticBehaviors;
				_analyticBehaviorsById = analyticBehaviors.ToDictionary(ab => ab.Id);
				_isInitializing = false;
				UpdateScaleFactors();
				// Passing false skips the delayed refresh because the view is recreated right
				// below.
				UpdateActiveCounters(false);

				// The filter is attached after the view is built, so the new view applies
				// AnalyticBehaviorsViewFilter at once.
				AnalyticBehaviorsView = new ListCollectionView(analyticBehaviors);
				AnalyticBehaviorsView.Filter = AnalyticBehaviorsViewFilter;

				UpdateShouldDrawOverlays();
			}
		}

		/// <summary>
		/// Stores each flag and refreshes the view only if at least one of them changed;
		/// ShouldDrawOverlays is recomputed on every call.
		/// </summary>
		internal void UpdateVisibilities(bool isAdvancedAnalyticsLicensed, bool areZoneOverlaysVisible, bool areCounterOverlaysVisible, bool isLive, CameraPtzStatus ptzStatus, bool isDisplayedOnEnhancedDecoder)
		{
			bool doRefresh = false;
			this.SetRefreshableField(ref _isAdvancedAnalyticsLicensed, isAdvancedAnalyticsLicensed, ref doRefresh);
			this.SetRefreshableField(ref _areZoneOverlaysVisible, areZoneOverlaysVisible, ref doRefresh);
			this.SetRefreshableField(ref _areCounterOverlaysVisible, areCounterOverlaysVisible, ref doRefresh);
			this.SetRefreshableField(ref _isLive, isLive, ref doRefresh);
			this.SetRefreshableField(ref _ptzStatus, ptzStatus, ref doRefresh);
			this.SetRefreshableField(ref _isDisplayedOnEnhancedDecoder, isDisplayedOnEnhancedDecoder, ref doRefresh);

			UpdateShouldDrawOverlays();

			if (doRefresh)
			{
				RefreshAnalyticBehaviorsView();
			}
		}

		#endregion

		#region Private Methods

		private void UpdateShouldDrawOverlays()
		{
			// True only once initialization is over, every reset condition holds and a positive
			// aspect ratio is known.
			ShouldDrawOverlays = !_isInitializing && IsResetCountsEnabled() && VideoAspectRatio > 0;
		}

		/// <summary>
		/// Can only turn doRefresh on and never off, so a run of calls reports whether any one of
		/// them changed its field.
		/// </summary>
		private void SetRefreshableField<T>(ref T field, T newValue, ref bool doRefresh)
		{
			if (!EqualityComparer<T>.Default.Equals(field, newValue))
			{
				field = newValue;
				doRefresh = true;
			}
		}

		private void ExecuteUpdateScaleFactorCommand(DependencyPropertyChangedEventArgs args)
		{
			// Unboxes the new value, which must be a double or the cast throws.
			ScaleFactor = (Double)args.NewValue;
		}

		/// <summary>
		/// For example, an original size of 1920x1080 with ScaleFactor 0.5 gives a
		/// DesignerResolution of 960x540, and every behavior receives 0.5.
		/// </summary>
		private void UpdateScaleFactors()
		{
			if (_designerResolutionOriginal.IsEmpty)
			{
				DesignerResolution = _designerResolutionOriginal;
			}
			else
			{
				DesignerResolution = new Size(_designerResolutionOriginal.Width * ScaleFactor, _designerResolutionOriginal.Height * ScaleFactor);
			}

			foreach (ObjectDetectionItemModel objectDetectionItem in this.AnalyticBehaviors)
			{
				objectDetectionItem.ScaleFactor = this.ScaleFactor;
			}
		}

		private void RefreshAnalyticBehaviorsView()
		{
			if (AnalyticBehaviorsView != null)
			{
				// The null-conditional inside the delayed action matters because Initialize may
				// set the view to null before the delay elapses.
				this._refreshDelayer.Execute(() => AnalyticBehaviorsView?.Refresh());
			}
		}

		/// <summary>
		/// Only counters pass, and only when resets are enabled, the source analytic grants reset
		/// permission and the id is active; zones and every other behavior are always hidden.
		/// </summary>
		private bool AnalyticBehaviorsViewFilter(object obj)
		{
			if (obj is CounterAnalyticBehaviorModel counter)
			{
				if(IsResetCountsEnabled())
				{
					if (counter.SourceCounterAnalytic?.HasResetCountPermission == true)
					{
						if (this._activeCounterIds.Contains(counter.Id))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// All five conditions must hold, so any single one failing disables resets.
		/// </summary>
		private Boolean IsResetCountsEnabled()
		{
			if (!_isAdvancedAnalyticsLicensed)
			{
				return false;
			}
			if (!_areCounterOverlaysVisible)
			{
				return false;
			}
			if (!_isLive)
			{
				return false;
			}
			if (this._ptzStatus == CameraPtzStatus.Moving)
			{
				return false;
			}
			if (this._isDisplayedOnEnhancedDecoder)
			{
				return false;
			}
			//if we make it here all settings are valid to enable button
			return true;
		}


		public ICommand ResetCountCommand { get; }
		/// <summary>
		/// Does nothing for a null counter or a counter without a source analytic. A false result
		/// is logged as a warning, and exceptions are logged and swallowed, so the task never
		/// faults.
		/// </summary>
		private async Task ExecuteResetCountCommand(CounterAnalyticBehaviorModel counter)
		{
			ICounterAnalytic sourceCounterAnalytic = counter?.SourceCounterAnalytic;
			if (sourceCounterAnalytic != null)
			{
				try
				{
					Boolean success = await sourceCounterAnalytic.ResetCount();
					if (!success)
					{
						Log.Warn("Failed to reset count for \"" + counter.Name + "\".");
					}
				}
				catch (Exception e)
				{
					// Don't fire and forget
					//  but we probably don't want to know about security or network errors.
					Log.DebugException(e);
				}
			}
		}

		/// <summary>
		/// The list is stored even during initialization, so the call that Initialize makes to
		/// UpdateActiveCounters still picks it up.
		/// </summary>
		internal void OnLineCountersChanged(IList<String> changedCounterIds)
		{
			_changedCounterIds = changedCounterIds;
			if (!this._isInitializing)
			{
				UpdateActiveCounters();
			}
		}

		private void UpdateActiveCounters(Boolean doRefresh = true)
		{
			AnalyticBehaviorModel matchedCounter = null;
			// The predicate stops at the first changed id found in the lookup, which leaves
			// matchedCounter holding that behavior. For example, with changed ids "x" and "c2",
			// where only "c2" is known and has preset P, every behavior whose AssociatedPresetId
			// is P becomes active. string.Equals also matches two null presets.
			if (_changedCounterIds.FirstOrDefault(id => _analyticBehaviorsById.TryGetValue(id, out matchedCounter)).HasValue())
			{
				this._activeCounterIds = AnalyticBehaviors.Where(ab => string.Equals(ab.AssociatedPresetId, matchedCounter.AssociatedPresetId)).Select(ab => ab.Id).ToList();
			}
			else
			{
				this._activeCounterIds = new List<string>();
			}
			if (doRefresh)
			{
				RefreshAnalyticBehaviorsView();
			}
		}

		// NOTE:  Aspect ratio values are dependent on the underlying video pipeline, and as such not
		//        uniformly known on OpsCenter, so we should only update the value when it is known.
		internal void OnVideoCellChange(VideoRotation videoRotation, VideoAspectRatioMode aspectRatioMode, double videoAspectRatio, Size windowSize)
		{
			// Rotation and aspect mode are always applied, but the ratio only when positive.
			VideoRotation = videoRotation;
			AspectRatioMode = aspectRatioMode;

			if (videoAspectRatio > 0)
			{
				VideoAspectRatio = videoAspectRatio;
			}

			// Example: a 960x600 window against an original of 1920x1080 gives scales of 0.5 and
			// about 0.556, so ScaleFactor becomes 0.5 and the overlay fits inside the window. A
			// 0x0 size is not Empty and gives a scale of 0.
			if (!windowSize.IsEmpty && !_designerResolutionOriginal.IsEmpty)
			{
				Double widthScale = windowSize.Width / _designerResolutionOriginal.Width;
				Double heightScale = windowSize.Height / _designerResolutionOriginal.Height;

				this.ScaleFactor = Math.Min(widthScale, heightScale);
			}
		}

		#endregion
	}
}
