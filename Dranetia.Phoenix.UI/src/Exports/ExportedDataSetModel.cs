using System;
using System.IO;
using System.Linq;
using System.Threading;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.User;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Interfaces.Tooltip;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Wraps one ISerExport for display: most properties read and write straight through to Export,
    /// while download, prepare and selection state lives only here.
    /// </summary>
    public class ExportedDataSetModel : SeObservableObject, IHaveTooltip
    {
        private bool _isDropDownButtonOpen;
        private bool _isRestoring;
        private string _owner;
        private string _ownerFriendlyName;
        private double _size;
        private bool _hasManageExportPermission;
        private bool _hasDownloadExportPermission;
        private bool _hasStreamExportPermission;
        private bool _hasStreamOrDownloadExportPermission;
        private bool _hasStreamAndDownloadExportPermission;
        private bool _downloadStarted;
        private bool _downloadCompleted;
        private bool _preparingStarted;
        private bool _preparingCompleted;
        private string _warningMessage;
        private DateTime _downloadInitiatedTime;
        private double _downloadBytesReceived;
        private float _percentPrepareComplete;
        private bool _isSelected;
        private bool _isStreaming;
        private bool _isPreparing;
        private ExportDownloadCancelReason _cancelReason;
        private bool _downloadCanceled;

        public ExportedDataSetModel(ISerExport export)
        {
            Export = export;

            HasDownloadExportPermission = export.HasDownloadExportPermission;
            HasStreamExportPermission = export.HasStreamExportPermission;

            // Derived once from the two flags above; setting either flag later does not recompute
            // these two.
            HasStreamOrDownloadExportPermission = HasDownloadExportPermission || HasStreamExportPermission;
            HasStreamAndDownloadExportPermission = HasDownloadExportPermission && HasStreamExportPermission;
            HasManageExportPermission = export.CanDelete;
        }

        public ISerSystem SerSystem => CommonViewModelLocator.Resolve<ISecurityManager>().SerSystem;

        /// <summary>
        /// ISerExport. Our ISerExport can be indirectly modified through a set here OR by updating
        /// and calling Save on the ISerExport from Serenity.
        /// </summary>
        public ISerExport Export { get; set; }

        /// <summary>
        /// GUID, Serenity export record id
        /// </summary>
        public string Name
        {
            get { return Export.Name; }
            set
            {
                if (Export.Name.IsDifferent(value))
                {
                    Export.Name = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// path where the file was exported to
        /// </summary>
        public string ExportPath
        {
            get { return Export.ExportPath; }
            set
            {
                if (Export.ExportPath.IsDifferent(value))
                {
                    Export.ExportPath = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// time completed
        /// </summary>
        public DateTime Completed
        {
            get { return Export.Completed; }
            set
            {
                if (Export.Completed != value)
                {
                    Export.Completed = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// time initiated
        /// </summary>
        public DateTime Initiated
        {
            get { return Export.Initiated; }
            set
            {
                if (Export.Initiated != value)
                {
                    Export.Initiated = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// number of seconds until complete
        /// </summary>
        public TimeSpan Remaining
        {
            get
            {
                // Clamps to zero so a negative or zero Remaining from the export shows as no time
                // left rather than a negative span.
                var noNeg = 0;

                if (Export != null && Export.Remaining > 0)
                {
                    noNeg = Export.Remaining;
                }

                return TimeSpan.FromSeconds(noNeg);
            }
            set
            {
                // The cast truncates fractional seconds, so 90.9 seconds is stored as 90.
                var valInSeconds = (int)value.TotalSeconds;

                if (Export.Remaining != valInSeconds)
                {
                    Export.Remaining = valInSeconds;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// percentage of export which is completed
        /// </summary>
        public float PercentComplete
        {
            get { return Export.PercentComplete; }
            set
            {
                if (Export.PercentComplete != value)
                {
                    Export.PercentComplete = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// ProcessingQueued
        /// ExportInProgress
        /// Cancelled
        /// ClipsProduced (Export completed and download (file) produced)
        /// Succeeded
        /// LowDiskSpace
        /// LowMemory
        /// </summary>
        public ExportStatus Status
        {
            get { return Export.Status; }
            set
            {
                if (Export.Status != value)
                {
                    Export.Status = value;
                    NotifyPropertyChanged();
                }
            }
        }
        
        /// <summary>
        /// owner of the export
        /// </summary>
        public string Owner
        {
            get
            {
                // Cached after the first read; when the owner matches the signed-in user name, the
                // cached value is the "me" text rather than the user name.
                if (!string.IsNullOrEmpty(_owner))
                {
                    return _owner;
                }

                _owner = Export.Owner;

                if (_owner == SerSystem.UserName)
                {
                    _owner = PhoenixStrings.ExportOwnerIsMeText;
                }

                return _owner;
            }
            set => Set(ref _owner, value);
        }

        public string OwnerFriendlyName
        {
            get
            {
                if (string.IsNullOrEmpty(_ownerFriendlyName))
                {
                    _ownerFriendlyName = Export.EmbeddedResources?.User?.FriendlyName;
                }

                // Falls back to the raw owner with any "@LOCAL" suffix removed when no friendly
                // name is embedded.
                return _ownerFriendlyName ?? StripLocalFromUpn(Export.Owner);
            }
            set => Set(ref _ownerFriendlyName, value);
        }

        public string GetTooltip(string tooltip = "")
        {
            // The tooltip argument is ignored; the embedded user's tooltip wins, then the friendly
            // name.
            return Export.EmbeddedResources?.User?.GetTooltip() ?? OwnerFriendlyName;
        }

        /// <summary>
        /// The size needed to create a Playlist
        /// Value is sent by Serenity in KB.
        /// </summary>
        public double Size
        {
            get
            {
                // Recomputed from Export on every read, so a value assigned through the setter is
                // overwritten on the next get. Example: 2048 KB gives 2,097,152 bytes.
                _size = Export.Size * 1024;
                return _size;
            }
            set => Set(ref _size, value);
        }

        public bool HasManageExportPermission
        {
            get => _hasManageExportPermission;
            set => Set(ref _hasManageExportPermission, value);
        }

        public bool HasDownloadExportPermission
        {
            get => _hasDownloadExportPermission;
            set => Set(ref _hasDownloadExportPermission, value);
        }

        public bool HasStreamExportPermission
        {
            get => _hasStreamExportPermission;
            set => Set(ref _hasStreamExportPermission, value);
        }

        public bool HasStreamOrDownloadExportPermission
        {
            get => _hasStreamOrDownloadExportPermission;
            set => Set(ref _hasStreamOrDownloadExportPermission, value);
        }

        public bool HasStreamAndDownloadExportPermission
        {
            get => _hasStreamAndDownloadExportPermission;
            set => Set(ref _hasStreamAndDownloadExportPermission, value);
        }

        /// <summary>
        /// UI displays the initiated time before the service updates it as needed
        /// </summary>
        public DateTime ExportInitiatedTime
        {
            get { return Export.Initiated; }
            set
            {
                if (Export.Initiated != value)
                {
                    Export.Initiated = value;
                    // Raises "ExportInitiatedTime" only, although it writes the same field as
                    // Initiated.
                    NotifyPropertyChanged("ExportInitiatedTime");
                }
            }
        }

        /// <summary>
        /// Indicates whether or not a download was started. Used to prevent clicking download
        /// twice resulting in only being able to cancel one.
        /// </summary>
        public bool DownloadStarted
        {
            get => _downloadStarted;
            set => Set(ref _downloadStarted, value);
        }

        /// <summary>
        /// Indicates if the download has completed.
        /// </summary>
        public bool DownloadCompleted
        {
            get => _downloadCompleted;
            set => Set(ref _downloadCompleted, value);
        }

        public bool PreparingStarted
        {
            get => _preparingStarted;
            set => Set(ref _preparingStarted, value);
        }

        public bool PreparingCompleted
        {
            get => _preparingCompleted;
            set => Set(ref _preparingCompleted, value);
        }

        /// <summary>
        /// Indicates that some (or all) of the clips weren't able to be downloaded
        /// </summary>
        public string WarningMessage
        {
            get => _warningMessage;
            set => Set(ref _warningMessage, value);
        }

        /// <summary>
        /// When the download was started. This is used to calculate speed
        /// for multiple downloads of the same file.
        /// </summary>
        public DateTime DownloadInitiatedTime
        {
            get => _downloadInitiatedTime;
            set => Set(ref _downloadInitiatedTime, value);
        }

        /// <summary>
        /// Reset when Export download is canceled or completed
        /// </summary>
        public double DownloadBytesReceived
        {
            get => _downloadBytesReceived;
            set => Set(ref _downloadBytesReceived, value);
        }

        /// <summary>
        /// Indicates the progress of the download. This was created since Serenity's
        /// percentage updates export to "complete" too quickly.
        /// </summary>
        public float PercentPrepareComplete
        {
            get => _percentPrepareComplete;
            set => Set(ref _percentPrepareComplete, value);
        }

        /// <summary>
        /// Keep track of our "download name"
        /// </summary>
        public string DownloadFilePath { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        public bool IsStreaming
        {
            get => _isStreaming;
            set => Set(ref _isStreaming, value);
        }

        public bool IsPreparing
        {
            get => _isPreparing;
            set => Set(ref _isPreparing, value);
        }

        /// <summary>
        /// Used to cancel our Streaming and Preparing methods which are async
        /// </summary>
        public CancellationTokenSource CancellationToken { get; set; }

        public bool CancelPrepare { get; set; }

        public IGlobalWindowManager GlobalWindowManager { get; set; }

        /// <summary>
        /// Used only for displaying progress on the UI.
        /// </summary>
        public void ExportDownloadProgressChanged(long bytesReceived)
        {
            // Sometimes this happens after clicking cancel.
            if (_downloadCanceled)
            {
                return;
            }

            DownloadBytesReceived = bytesReceived;

            // Throws if DownloadFilePath is null or empty, so a download path must be set before
            // progress is reported.
            var fileInfo = new FileInfo(DownloadFilePath);
            // Root.Name has the form "C:\", which is compared with DriveInfo.Name below.
            var dirRoot = fileInfo.Directory.Root.Name;

            var drive = DriveInfo.GetDrives().FirstOrDefault(x => x.IsReady && x.Name == dirRoot);
            if (drive != null && drive.DriveType == DriveType.Fixed)
            {
                // Track when the drive gets low and then cancel and delete the
                // partial download.
                if (drive.TotalFreeSpace - Size < Settings.Default.MinimumDiskSpaceToDownloadExport)
                {
                    // Set even when there is no token to cancel, which stops further progress
                    // updates anyway.
                    _downloadCanceled = true;

                    if (CancellationToken != null)
                    {
                        CancellationToken.Cancel();
                        // The reason is recorded only when a token was actually cancelled.
                        _cancelReason = ExportDownloadCancelReason.LowDiskSpace;
                    }
                }
            }

            // Unknown or not-ready drives get no external-disk check.
            if (drive == null)
            {
                return;
            }

            // A check is required for external disks
            if (drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.CDRom)
            {
                // Track when the drive gets low and then cancel and delete the
                // partial download.
                if (drive.TotalFreeSpace - Size < Settings.Default.MinimumExternalDiskSpaceToDownloadExport)
                {
                    _downloadCanceled = true;

                    if (CancellationToken != null)
                    {
                        CancellationToken.Cancel();
                        _cancelReason = ExportDownloadCancelReason.LowDiskSpace;
                    }
                }
            }
        }

        /// <summary>
        /// Need to delete the file if the download was canceled.
        /// We don't know if it was canceled here, so let's add a property to determine
        /// from the callback or cancellation.
        /// </summary>
        public void ExportDownloadCompleted(bool cancelled, string userMessage)
        {
            // The message is sent first, before DownloadStarted and DownloadCompleted are updated.
            Messenger.Default.Send(new ExportDownloadCompletedMessage(this));
            DownloadStarted = false;
            _downloadCanceled = false;

            // A cancelled download leaves DownloadCompleted unchanged.
            if (!cancelled)
            {
                DownloadCompleted = true;
            }

            DownloadBytesReceived = 0;

            // if there was an error then we need to remove the partial download
            // because we don't retry from this point as we do after the prepared state is complete
            // all non-cancelled errors are just left partial and indicated the we weren't able to get everything
            {
                // Only a cancelled download with a known path is deleted; failed but uncancelled
                // downloads keep their partial file.
                if (cancelled && !string.IsNullOrEmpty(DownloadFilePath))
                {
                    try
                    {
                        File.Delete(DownloadFilePath);
                        // Cleared only after a successful delete, so a failed delete keeps the
                        // path.
                        DownloadFilePath = string.Empty;

                        // Without a window manager, the file is still removed but no dialog is
                        // shown.
                        if (GlobalWindowManager == null)
                        {
                            return;
                        }

                        // Both dialogs can appear for one cancel when the low-space reason is set
                        // and a user message is also given.
                        if (_cancelReason == ExportDownloadCancelReason.LowDiskSpace)
                        {
                            // Something has gone wrong that we couldn't complete the export download

                            var message = string.Format(PhoenixStrings.ExportDownloadAbortedMessage);
                            var viewModel = new ConfirmationDialogViewModel(PhoenixStrings.LowDiskSpace, message, new DialogButtonCancel(PhoenixStrings.OkButton));

                            GlobalWindowManager.ShowConfirmationDialog(viewModel);
                        }

                        if (!string.IsNullOrEmpty(userMessage))
                        {
                            // Something has gone wrong that we couldn't complete the export download

                            var message = string.Format(PhoenixStrings.ExportDownloadFailMessage, Name);
                            var viewModel =  new ConfirmationDialogViewModel(PhoenixStrings.ExportDownloadFailed,
                                message, new DialogButtonCancel(PhoenixStrings.OkButton));
                            GlobalWindowManager.ShowConfirmationDialog(viewModel);
                        }

                    }
                    // Our attempt to remove the file can and will fail
                    catch (IOException ioe)
                    {
                        // Only IOException is caught; any other exception from Delete or the
                        // dialogs propagates.
                        Log.DebugException(ioe);
                    }
                }
            }
        }
        #region Display Download Progress

        enum ExportDownloadActions
        {
            Continue,
            Cancel
        }

        enum ExportDownloadCancelReason
        {
            None,
            LowDiskSpace,
            UserCanceled
        }

        #endregion

        private string StripLocalFromUpn(string upn)
        {
            if (upn == null) return null;
            // Removes the 6 characters of "@LOCAL". Example: "jdoe@LOCAL" becomes "jdoe". The
            // match is case-sensitive.
            if(upn.EndsWith("@LOCAL")) return upn.Substring(0, upn.Length - 6);
            return upn;
        }

        public bool IsDropDownButtonOpen
        {
            get => _isDropDownButtonOpen;
            set => Set(ref _isDropDownButtonOpen, value);
        }

        public bool IsRestoring
        {
            get => _isRestoring;
            set => Set(ref _isRestoring, value);
        }
    }
}
