/*
 * Models one clip in an export, keeping a committed SavedStart/SavedEnd pair apart from the
 * editable Start/End it inherits from TrimmedClipModel. SaveEdit commits the edits and CancelEdit
 * reverts them, with IsDirty marking unsaved edits and prefixing DisplayName with an asterisk.
 * Setting either saved time also copies it into Start or End and broadcasts an
 * UpdateExportClipSerDataMessage through the MVVM Light messenger. When
 * HasEstimateExportPermission is set, it also queues a size estimate through a delayer. The
 * estimate builds a one-clip playlist and asks ExportViewModel.ExportSerenityManager for export
 * settings, an export and its estimate, then copies size and too-large flags into bindable
 * properties.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Communication;
using Dranetia.Phoenix.UI.Core.Constants;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportClipModel : TrimmedClipModel
    {
        #region Private Fields

        private int? _cameraNumber;
        private string _name;
        private ImageSource _cameraTypeIcon;
        private CameraType _cameraType;
        private ExportClipSerDataModel _serData;
        private DateTime _savedStart;
        private DateTime _savedEnd;
        /// <summary>
        /// DelayUpdateExportEstimate runs UpdateExportEstimateAsync through this delayer, built
        /// with a 1000 ms span.
        /// </summary>
        private readonly ActionDelayer _updateExportEstimateDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(1000), false, true);
        private ExportEstimateModel _exportEstimate;
        private int _estimateSize;
        private bool _isEstimatingExportSize;
        private bool _hasEstimateExportPermission;
        private bool _hasTooLargeClip;
        private string _systemId;
        private ExportViewModel _exportViewModel;
        /// <summary>
        /// Assigned only by the three-argument constructor, and only when a trimmed clip is given;
        /// otherwise it stays null.
        /// </summary>
        private readonly ISecurityManager _securityManager;
        private string _dataSourceName;
        #endregion Private Fields

        #region Public Properties

        [DataMember]
        public int? CameraNumber
        {
            get => _cameraNumber;
            set
            {
                if (_cameraNumber != value)
                {
                    _cameraNumber = value;
                    NotifyPropertyChanged(nameof(CameraNumber));
                }
            }
        }

        /// <summary>
        /// Under DataAnnotations validation, Name must be at most 64 characters and may not be
        /// null, empty or whitespace-only.
        /// </summary>
        [StringLength(64)]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Export name is required")]
        [DataMember]
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(nameof(Name));
                    // DisplayName is derived from Name, so bindings to it are refreshed here too.
                    RaisePropertyChanged(() => DisplayName);
                }
            }
        }

        public string DisplayName
        {
            // For example, Name "Lobby" with IsDirty true displays as "*Lobby".
            get => IsDirty ? $"*{_name}" : _name;
        }

        [DataMember]
        public CameraType CameraType
        {
            get => _cameraType;
            set
            {
                if (_cameraType != value)
                {
                    _cameraType = value;
                    NotifyPropertyChanged(nameof(CameraType));
                }
                // Runs even when the type is unchanged, because the icon also depends on
                // DataSource's immersive flag. Re-setting the same type therefore refreshes it.
                SetCameraTypeIcon();
            }
        }

        public ImageSource CameraTypeIcon
        {
            get => _cameraTypeIcon;
            private set
            {
                if (_cameraTypeIcon != value)
                {
                    _cameraTypeIcon = value;
                    NotifyPropertyChanged(nameof(CameraTypeIcon));
                }
            }
        }

        [DataMember]
        public DateTime SavedStart
        {
            get => _savedStart;
            set
            {
                DateTime savedStart = value.Truncate();
                // DateTime.Equals compares ticks only, so Kind is checked as well. Otherwise a
                // value that differs only in Kind would not be stored.
                if (!DateTime.Equals(_savedStart, savedStart) || _savedStart.Kind != savedStart.Kind)
                {
                    _savedStart = FixDateTimeKind(savedStart);
                    NotifyPropertyChanged(nameof(SavedStart));

                    // Committing a start also moves the editable Start to it. The data source name
                    // is then looked up for that date, so a renamed source shows the name in
                    // effect at the clip start.
                    Start = _savedStart;
                    DataSourceName = DataSource?.GetNameAtDate(Start);

                    // MinStart is derived from SavedStart, so its binding is refreshed.
                    RaisePropertyChanged(() => MinStart);

                    SendUpdateExportClipSerDataMessage();
                    // The flag is false until set, so the constructor's assignments never queue an
                    // estimate.
                    if (HasEstimateExportPermission)
                    {
                        DelayUpdateExportEstimate();
                    }
                }
            }
        }

        [DataMember]
        public DateTime SavedEnd
        {
            get => _savedEnd;
            set
            {
                DateTime savedEnd = value.Truncate();
                if (!DateTime.Equals(_savedEnd, savedEnd) || _savedEnd.Kind != savedEnd.Kind)
                {
                    _savedEnd = FixDateTimeKind(savedEnd);
                    NotifyPropertyChanged(nameof(SavedEnd));

                    // Unlike SavedStart, this does not refresh DataSourceName, which follows the
                    // start date only.
                    End = _savedEnd;

                    RaisePropertyChanged(() => MaxEnd);

                    SendUpdateExportClipSerDataMessage();
                    if (HasEstimateExportPermission)
                    {
                        DelayUpdateExportEstimate();
                    }
                }
            }
        }

        public ExportClipSerDataModel SerData
        {
            get
            {
                // The getter creates the data model lazily on first read and broadcasts the update
                // message only at that moment. The setter below sends no message.
                if (_serData == null)
                {
                    _serData = new ExportClipSerDataModel(this);
                    SendUpdateExportClipSerDataMessage();
                }
                return _serData;
            }
            set
            {
                if (_serData != value)
                {
                    _serData = value;
                    NotifyPropertyChanged(nameof(SerData));
                }
            }
        }

        private bool _isDirty;

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    NotifyPropertyChanged(nameof(IsDirty));
                    RaisePropertyChanged(() => DisplayName);
                }
            }
        }

        /// <summary>
        /// Earliest of the edited and committed starts. For example, Start 10:05 and SavedStart
        /// 10:00 give 10:00, so the range still covers the committed clip while editing.
        /// </summary>
        public override DateTime MinStart => Start < SavedStart ? Start : SavedStart;

        /// <summary>
        /// Latest of the edited and committed ends, mirroring MinStart.
        /// </summary>
        public override DateTime MaxEnd => End > SavedEnd ? End : SavedEnd;

        private bool _isSelectedInPlaylist;

        public bool IsSelectedInPlaylist
        {
            get => _isSelectedInPlaylist;
            set
            {
                if (_isSelectedInPlaylist != value)
                {
                    _isSelectedInPlaylist = value;
                    NotifyPropertyChanged(nameof(IsSelectedInPlaylist));
                }
            }
        }

        public ExportEstimateModel ExportEstimate
        {
            get => _exportEstimate;
            set => Set(ref _exportEstimate, value);
        }

        public int EstimateSize
        {
            get => _estimateSize;
            set => Set(ref _estimateSize, value);
        }

        public bool IsEstimatingExportSize
        {
            get => _isEstimatingExportSize;
            set => Set(ref _isEstimatingExportSize, value);
        }

        public bool HasEstimateExportPermission
        {
            get => _hasEstimateExportPermission;
            set => Set(ref _hasEstimateExportPermission, value);
        }

        public bool HasTooLargeClip
        {
            get => _hasTooLargeClip;
            set => Set(ref _hasTooLargeClip, value);
        }

        public string SystemId
        {
            get => _systemId;
            set => Set(ref _systemId, value);
        }

        public ExportViewModel ExportViewModel
        {
            get => _exportViewModel;
            set => Set(ref _exportViewModel, value);
        }

        public string DataSourceName
        {
            get => _dataSourceName;
            set => Set(ref _dataSourceName, value);
        }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Passing null skips all initialization, leaving times at default and the security manager
        /// and view model null.
        /// </summary>
        public ExportClipModel() : this(null) { }

        public ExportClipModel(TrimmedClipModel trimmedClip, ISecurityManager securityManager = null, ExportViewModel exportViewModel = null)
        {
            if (trimmedClip != null)
            {
                // Assigning through the SavedStart and SavedEnd setters also sets Start and End
                // and sends update messages.
                SavedStart = trimmedClip.Start;
                SavedEnd = trimmedClip.End;
                IsSelectedInTimeline = trimmedClip.IsSelectedInTimeline;
                DataSource = trimmedClip.DataSource;
                DataSourceName = DataSource?.GetNameAtDate(Start);
                DataStorageSource = trimmedClip.DataStorageSource;
                DataEncodingID = trimmedClip.DataEncodingID;
                // Resets the dirty flag after all assignments, so the new clip starts clean.
                IsDirty = false;
                _securityManager = securityManager;
                _exportViewModel = exportViewModel;
            }
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Picks the icon from application resources. It does nothing when no WPF Application
        /// exists. An immersive device overrides the PTZ/fixed choice.
        /// </summary>
        private void SetCameraTypeIcon()
        {
            if (Application.Current == null)
            {
                return;
            }

            if (DataSource != null && DataSource.DeviceInfo.IsImmersive)
            {
                CameraTypeIcon = (ImageSource)Application.Current.FindResource("ImmersiveOnlineCamera");
            }
            else
            {
                CameraTypeIcon = CameraType == CameraType.PTZ ? (ImageSource)Application.Current.FindResource("Ptz999Lg") : (ImageSource)Application.Current.FindResource("Fixed999Lg");
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Broadcasts on Messenger.Default to any recipient registered for
        /// UpdateExportClipSerDataMessage.
        /// </summary>
        public override void SendUpdateExportClipSerDataMessage()
        {
            Messenger.Default.Send(new UpdateExportClipSerDataMessage(this));
        }

        /// <summary>
        /// A null source is ignored. Otherwise the base update runs first, then number, name and
        /// PTZ/fixed type are taken from the source, overwriting any name set earlier.
        /// </summary>
        internal override void UpdateDataSourceProperties(ISerDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            base.UpdateDataSourceProperties(dataSource);

            CameraNumber = dataSource.Number;
            Name = dataSource.Name;
            CameraType = dataSource.IsPTZ ? CameraType.PTZ : CameraType.FIXED;
        }

        /// <summary>
        /// Commits edits through the saved-time setters, which send update messages and may queue a
        /// new estimate. IsDirty is cleared last so DisplayName drops the asterisk.
        /// </summary>
        public void SaveEdit()
        {
            SavedStart = Start;
            SavedEnd = End;
            IsDirty = false;
        }

        /// <summary>
        /// Restores the editable range from the committed one; no estimate is queued, as only Start
        /// and End change.
        /// </summary>
        public void CancelEdit()
        {
            Start = SavedStart;
            End = SavedEnd;
            IsDirty = false;
        }

        /// <summary>
        /// Initializer order matters: SavedStart and SavedEnd overwrite Start and End, which are
        /// then set back to this clip's edited values. The CameraType setter picks an icon that
        /// CameraTypeIcon then replaces with this clip's icon. SerData is assigned the same
        /// reference. The clone has no security manager or view model, and its IsDirty is false.
        /// </summary>
        public override object Clone()
        {
            return new ExportClipModel
            {
                DataSourceID = DataSourceID,
                DataSource = this.DataSource,
                CameraNumber = CameraNumber,
                Name = Name,
                SavedStart = SavedStart,
                SavedEnd = SavedEnd,
                Start = Start,
                End = End,
                IsLocked = IsLocked,
                CameraType = CameraType,
                CameraTypeIcon = CameraTypeIcon,
                SerData = SerData,
                DataStorageSource = DataStorageSource,
                DataEncodingID = DataEncodingID
            };
        }

        /// <summary>
        /// Two nulls, or the same instance, are equivalent; one null is not. Otherwise it compares
        /// identity, name, both time pairs, camera fields, storage source and encoding. IsLocked
        /// and the DataSource reference are not compared.
        /// </summary>
        internal static bool IsEquivalent(ExportClipModel clip1, ExportClipModel clip2)
        {
            if (ReferenceEquals(clip1, clip2)) return true;
            if (clip1 is null && clip2 is null) return true;
            if (clip1 != null && clip2 is null) return false;
            if (clip1 is null && clip2 != null) return false;

            return
                string.Equals(clip1.DataSourceID, clip2.DataSourceID) &&
                string.Equals(clip1.Name, clip2.Name) &&
                DateTime.Equals(clip1.Start, clip2.Start) &&
                DateTime.Equals(clip1.End, clip2.End) &&
                DateTime.Equals(clip1.SavedStart, clip2.SavedStart) &&
                DateTime.Equals(clip1.SavedEnd, clip2.SavedEnd) &&
                Equals(clip1.CameraType, clip2.CameraType) &&
                clip1.CameraNumber == clip2.CameraNumber &&
                clip1.DataStorageSource == clip2.DataStorageSource &&
                string.Equals(clip1.DataEncodingID, clip2.DataEncodingID);
        }

        #endregion Public Methods

        /// <summary>
        /// Dirtiness is sticky: once set it stays true until SaveEdit or CancelEdit clears it.
        /// Otherwise it is recomputed from the time pairs, comparing ticks only.
        /// </summary>
        public override bool CheckIsDirty()
        {
            if (IsDirty)
            {
                return IsDirty;
            }

            IsDirty = !DateTime.Equals(SavedStart, Start) ||
                      !DateTime.Equals(SavedEnd, End);

            return IsDirty;
        }

        /// <summary>
        /// Any reversed range, or any time later than DateTime.UtcNow, sets the shared error
        /// message. For example, Start 10:00 with End 09:59 fails.
        /// </summary>
        protected override void Validate()
        {
            if (Start > End
                || Start > DateTime.UtcNow
                || End > DateTime.UtcNow
                || SavedStart > SavedEnd
                || SavedStart > DateTime.UtcNow
                || SavedEnd > DateTime.UtcNow)
            {
                ValidationErrorMessage = PhoenixStrings.InvalidStartEndTimes;
            }
            else
            {
                ValidationErrorMessage = null;
            }
        }

        /// <summary>
        /// With a validation error the estimate is zeroed and the too-large flag cleared at once,
        /// and no request is queued. ValidationErrorMessage reflects the last Validate run.
        /// </summary>
        private void DelayUpdateExportEstimate()
        {
            if (ValidationErrorMessage is null)
            {
                IsEstimatingExportSize = true;
            }
            else // if has validation message, set 0 immediately
            {
                IsEstimatingExportSize = false;
                EstimateSize = 0;
                HasTooLargeClip = false;
                return;
            }

            _updateExportEstimateDelayer.Execute(async () => await UpdateExportEstimateAsync());
        }

        /// <summary>
        /// Permission is checked again because it may change while the delayer waits. SystemId is
        /// fetched once from the security manager and then reused.
        /// </summary>
        private async Task UpdateExportEstimateAsync()
        {
            try
            {
                if (HasEstimateExportPermission)
                {
                    if (SystemId is null)
                    {
                        SystemId = _securityManager.SerSystem.ID;
                    }

                    ExportPlaylistModel exportPlaylistModel = new();
                    var estimateRequest = await CreateClipForEstimateExportRequestAsync(exportPlaylistModel);

                    var serEstimateExportResult = await ExportViewModel.ExportSerenityManager.GetExportEstimateRequestAsync(estimateRequest, SystemId);

                    // A null result yields a default ExportEstimateModel, so size and the
                    // too-large flag take that model's defaults.
                    ExportEstimate = serEstimateExportResult == null ? new ExportEstimateModel() : new ExportEstimateModel
                    {
                        Size = serEstimateExportResult.Size,
                        TooLarge = serEstimateExportResult.TooLarge
                    };

                    EstimateSize = ExportEstimate.Size;
                    HasTooLargeClip = ExportEstimate.TooLarge;
                    IsEstimatingExportSize = false;
                }
            }
            catch (Exception ex)
            {
                IsEstimatingExportSize = false;
                Log.DebugException(ex);
            }
            finally
            {
                IsEstimatingExportSize = false;
            }
        }

        /// <summary>
        /// Builds a video-only clip over the committed range of SerData's data source and wraps it
        /// in a new ExportClipModel. That wrapper's constructor broadcasts its own update messages.
        /// Only the clips and format of the created export are kept.
        /// </summary>
        private async Task<ISerEstimateExportRequest> CreateClipForEstimateExportRequestAsync(ExportPlaylistModel exportPlaylistModel)
        {
            var trimmedClipModel = new TrimmedClipModel(SerData.DataSource.SerDataSource, StorageSource.Video)
            {
                Start = SavedStart,
                End = SavedEnd,
            };
            exportPlaylistModel.Clips.Add(new ExportClipModel(trimmedClipModel));
            var exportSettings = await ExportViewModel.ExportSerenityManager.GetSerExportsAsync(SystemId);

            var emptyStrings = new List<ExportClipModel>();
            var serNewExport = await ExportViewModel.ExportSerenityManager.CreateSerNewExportFromExportPlaylistModel(exportPlaylistModel, String.Empty, emptyStrings, true);
            return new SerEstimateExportRequest
            {
                Export_Clips = serNewExport.Export_Clips,
                Format = serNewExport.Format,
                Protected = exportSettings?.ProtectEnabled ?? false
            };
        }
    }
}
