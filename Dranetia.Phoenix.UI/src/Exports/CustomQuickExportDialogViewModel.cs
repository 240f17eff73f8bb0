/*
 * Backs a dialog where the user picks a time range to add as clips from a list of data sources,
 * and shows a live export estimate for that range. Each change to TimeRange re-checks the add
 * command and then either zeroes the estimate or schedules UpdateExportEstimate through the
 * delayer. That update checks permission and fills the shared ExportViewModel playlist with one
 * trimmed clip per source. It then turns the playlist into SerNewExport and an estimate request,
 * and stores the server's reply in ExportEstimate. Either command sets IsCanceled before closing,
 * so the outcome can be read after the dialog closes.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Exports
{
    public class CustomQuickExportDialogViewModel : SeViewModelBase
    {
        private ExportViewModel _exportViewModel;
        private ExportEstimateModel _exportEstimate;
        private bool _isEstimating;
        private bool _hasEstimateExportPermission;

        private ISecurityManager _securityManager;
        private IList<ISerDataSource> _sourceList;
        private string _systemId;

        /// <summary>
        /// Estimate updates go through this delayer, built with a one-second interval, instead of
        /// running directly from the TimeRange setter.
        /// </summary>
        private readonly ActionDelayer _updateExportEstimateDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(1000), false, true);
        private ISerNewExport _serNewExport;
        private DateTimeRangeNullable _timeRange;

        /// <summary>
        /// Sets up only the commands; the security manager, source list and export view model stay
        /// null, so if an estimate runs, its first call throws inside UpdateExportEstimate's try
        /// and is only logged.
        /// </summary>
        public CustomQuickExportDialogViewModel()
        {
            AddClipTimeRangeCommand = new RelayCommand<ICloseable>(ExecuteAddClipTimeRangeCommandAsync, CanExecuteAddClipTimeRangeCommand);
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
        }

        public CustomQuickExportDialogViewModel(ISecurityManager securityManager, IList<ISerDataSource> sourceList)
        {
            AddClipTimeRangeCommand = new RelayCommand<ICloseable>(ExecuteAddClipTimeRangeCommandAsync, CanExecuteAddClipTimeRangeCommand);
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
            _securityManager = securityManager;
            _sourceList = sourceList;
            // The export view model comes from the locator and gets a new playlist; the system ID
            // is read once here and reused for every later server call.
            _exportViewModel = CommonViewModelLocator.Resolve<ExportViewModel>();
            _exportViewModel.NewPlaylist();
            _systemId = _securityManager.SerSystem.ID;
        }

        public RelayCommand<ICloseable> AddClipTimeRangeCommand { get; private set; }
        public RelayCommand<ICloseable> CancelCommand { get; private set; }

        public bool IsCanceled { get; private set; }

        public DateTimeRangeNullable TimeRange
        {
            get { return _timeRange; }
            set
            {
                // Set returns true only when the value changed, so assigning an identical range
                // neither re-evaluates the add command nor schedules another estimate.
                if (Set(ref _timeRange, value)) {
                    AddClipTimeRangeCommand.RaiseCanExecuteChanged();
                    DelayUpdateExportEstimate();
                }
            }
        }

        public bool IsTimeRangeValid
        {
            get
            {
                // Both ends must be set and Start must be strictly earlier than End; for example
                // 10:00 to 10:00 is invalid, so the add command stays disabled and no estimate is
                // requested.
                if (TimeRange?.Start != null && TimeRange?.End != null) {
                    DateTime? startDate = TimeRange.Start;
                    DateTime? endDate = TimeRange.End;

                    if (startDate.HasValue && endDate.HasValue) {
                        return startDate.Value < endDate.Value;
                    }
                }

                return false;
            }
        }

        public bool HasEstimateExportPermission
        {
            get { return _hasEstimateExportPermission; }
            set { Set(ref _hasEstimateExportPermission, value); }
        }

        public ISerNewExport SerNewExport
        {
            get { return _serNewExport; }
            set { Set(ref _serNewExport, value); }
        }

        public ExportEstimateModel ExportEstimate
        {
            get { return _exportEstimate; }
            set { Set(ref _exportEstimate, value); }
        }

        public bool IsEstimating
        {
            get { return _isEstimating; }
            set { Set(ref _isEstimating, value); }
        }

        private bool CanExecuteAddClipTimeRangeCommand(ICloseable closeable)
        {
            return IsTimeRangeValid;
        }

        private void ExecuteAddClipTimeRangeCommandAsync(ICloseable closeable)
        {
            IsCanceled = false;
            closeable.Close();
        }

        private void ExecuteCancelCommand(ICloseable closeable)
        {
            IsCanceled = true;
            closeable.Close();
        }

        private void DelayUpdateExportEstimate()
        {
            // A valid range marks the estimate as in progress before scheduling;
            // UpdateExportEstimate clears IsEstimating again in its finally block.
            if (IsTimeRangeValid) {
                IsEstimating = true;
                _updateExportEstimateDelayer.Execute(async () => { await UpdateExportEstimate(); });
            }
            else {
                IsEstimating = false;
                // An invalid range zeroes the estimate, reusing the existing model when there is
                // one so bindings to it see property changes, and otherwise creating one.
                if (ExportEstimate != null) {
                    ExportEstimate.Size = 0;
                    ExportEstimate.ClipLength = TimeSpan.FromTicks(0);
                    ExportEstimate.TooLarge = false;
                }
                else {
                    ExportEstimate = new ExportEstimateModel {
                        Size = 0,
                        ClipLength = TimeSpan.FromTicks(0),
                        TooLarge = false
                    };
                }
            }
        }

        private async Task UpdateExportEstimate()
        {
            try {
                // Without permission nothing else runs and the previous ExportEstimate is left as
                // it was.
                HasEstimateExportPermission = await _exportViewModel.ExportSerenityManager.CheckHasAddEstimateExportRequestPermissionAsync(_systemId);

                if (HasEstimateExportPermission) {
                    // Order matters: the playlist must be rebuilt before the request is created
                    // from it, and creating the request sets SerNewExport, which is read below.
                    CreateClipsForEstimateExportRequest();

                    var request = await CreateSerEstimateExportRequest();

                    var serExportEstimate = await _exportViewModel.ExportSerenityManager.GetExportEstimateRequestAsync(request, _systemId);

                    // A null reply becomes a model with zero size; the clip-length total is still
                    // written onto it below.
                    if (serExportEstimate == null) {
                        ExportEstimate = new ExportEstimateModel();
                    }
                    else {
                        ExportEstimate = new ExportEstimateModel {
                            Size = serExportEstimate.Size,
                            NewExportClips = SerNewExport.Export_Clips,
                            TooLarge = serExportEstimate.TooLarge
                        };
                    }

                    // Each clip in SerNewExport adds the full range length, e.g. three clips over
                    // a 10-minute range give a 30-minute ClipLength.
                    var totalClipLength = new TimeSpan();
                    for (var i = 0; i < SerNewExport.Export_Clips.Count; i++) {
                        totalClipLength += TimeRange.Range.Value;
                    }

                    ExportEstimate.ClipLength = totalClipLength;
                }
            }
            catch (Exception ex) {
                // Any failure in the permission check, clip building or either server call is
                // logged at debug level and swallowed, leaving the estimate as last set.
                IsEstimating = false;
                Log.DebugException(ex);
            }
            finally {
                IsEstimating = false;
            }
        }

        private void CreateClipsForEstimateExportRequest()
        {
            // A new playlist is started on each estimate, then every source gets a live-storage
            // clip spanning the same Start and End; with no sources only a debug message is logged
            // and the request is built from an empty playlist.
            _exportViewModel.NewPlaylist();
            if (_sourceList.Any())
            {
                foreach (ISerDataSource ds in _sourceList)
                {
                    TrimmedClipModel tm = new TrimmedClipModel(ds, StorageSource.Live, null);
                    tm.Start = TimeRange.Start.Value;
                    tm.End = TimeRange.End.Value;
                    _exportViewModel.AddTrimmedClip(tm);
                }
            }
            else
            {
                Log.Debug("Can't get an export estimate if no data source is present");
            }
        }

        private async Task<ISerEstimateExportRequest> CreateSerEstimateExportRequest()
        {
            // Export settings only decide the Protected flag, which is true only when settings
            // came back and ProtectEnabled is set.
            var exportSettings = await _exportViewModel.ExportSerenityManager.GetSerExportsAsync(_systemId);

            var newExportClips = new List<ExportClipModel>();
            // Building the export also stores it in SerNewExport, which UpdateExportEstimate reads
            // after this returns; the request copies its clips and format.
            SerNewExport = await _exportViewModel.ExportSerenityManager.CreateSerNewExportFromExportPlaylistModel(_exportViewModel.ExportPlaylist, String.Empty, newExportClips, true);
            var request = new SerEstimateExportRequest {
                Export_Clips = SerNewExport.Export_Clips,
                Format = SerNewExport.Format,
                Protected = exportSettings != null && exportSettings.ProtectEnabled
            };

            return request;
        }
    }
}
