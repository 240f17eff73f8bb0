/*
 * Tracks exports being downloaded, guarding the list with a lock. DownloadExportAsync marks the
 * model as started, optionally copies player executables next to the target file, and gives the
 * model a fresh CancellationTokenSource. It then registers the model and starts the export's own
 * download with progress and completion callbacks. An ExportDownloadCompletedMessage removes the
 * model from the list. CancelAllDownloadingExports cancels the tokens of listed models that have
 * started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Serenity.Utils;
using System.Dynamic;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportDownloadManager
    {
        private readonly ISecurityManager _securityManager;
        private readonly IFileIO _fileIO;

        /// <summary>
        /// Guarded by _locker inside this class, but the list is exposed publicly without the lock.
        /// </summary>
        public List<ExportedDataSetModel> DownloadExportList { get; }

        private readonly object _locker = new object();

        public ExportDownloadManager(ISecurityManager securityManager, IFileIO fileIO)
        {
            DownloadExportList = new List<ExportedDataSetModel>();

            _securityManager = securityManager;
            _fileIO = fileIO;
            // Completion arrives as a messenger message rather than a direct call, so any sender
            // of ExportDownloadCompletedMessage can unregister a download.
            Messenger.Default.Register<ExportDownloadCompletedMessage>(this, ExportDownloadCompletedMessageReceived);
        }

        /// <summary>
        /// Returns void and does not await the download. A null request is logged and ignored, and
        /// any exception inside is logged and swallowed, so callers get no failure signal.
        /// </summary>
        internal void DownloadExportAsync(DownloadExportRequest downloadExportRequest)
        {
            if (downloadExportRequest == null)
            {
                Log.Debug("DownloadExportRequest is null.");
                return;
            }
            try
            {
                // The started flag and start time are set through DispatchHelper.DispatchIfNeeded
                // against Application.Current.
                DispatchHelper.DispatchIfNeeded(Application.Current, () =>
                {
                    downloadExportRequest.ExportedDataModel.DownloadStarted = true;
                    downloadExportRequest.ExportedDataModel.DownloadInitiatedTime = DateTime.Now;
                });

                if (downloadExportRequest.DownloadExportOption == DownloadExportOption.DownloadExportWithPlayer)
                {
                    // The player folder is resolved relative to the directory of the executing
                    // assembly. If it does not exist, the copy is skipped silently.
                    var videoXpertPlayerFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ExportConstants.EXPORT_PLAYER_PATH);
                    if (Directory.Exists(videoXpertPlayerFolder))
                    {
                        var fileInfo = new FileInfo(downloadExportRequest.FilePath);
                        var destinationFolder = fileInfo.Directory.FullName;

                        // Only top-level files matching EXPORT_PLAYER_EXE are copied. Replacing
                        // the folder prefix maps each file into the download's target folder,
                        // overwriting existing files. Each failed copy is logged and skipped.
                        foreach (var file in Directory.GetFiles(videoXpertPlayerFolder, ExportConstants.EXPORT_PLAYER_EXE, SearchOption.TopDirectoryOnly))
                        {
                            try
                            {
                                _fileIO.Copy(file, file.Replace(videoXpertPlayerFolder, destinationFolder), true);
                            }
                            catch (Exception e)
                            {
                                Log.DebugException(e);
                            }
                        }
                    }
                }
                // A new token source per download replaces any earlier one on the model;
                // CancelAllDownloadingExports cancels through it.
                downloadExportRequest.ExportedDataModel.CancellationToken = new CancellationTokenSource();

                var serDownloadCallbacks = new SerDownloadCallbacks(downloadExportRequest.ExportedDataModel.ExportDownloadProgressChanged, downloadExportRequest.ExportedDataModel.ExportDownloadCompleted, downloadExportRequest.ExportedDataModel.CancellationToken);
                // Registered before the download starts, so a completion message arriving quickly
                // still finds the entry to remove.
                RegisterDownloadExport(downloadExportRequest.ExportedDataModel);
                downloadExportRequest.ExportedDataModel.Export.DownloadExportAsync(downloadExportRequest.FilePath, serDownloadCallbacks);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private void ExportDownloadCompletedMessageReceived(ExportDownloadCompletedMessage obj)
        {
            // Messages without a model are ignored.
            if (obj != null && obj.ExportedDataSetModel != null)
            {
                UnRegisterDownloadExport(obj.ExportedDataSetModel);
            }
        }

        private void RegisterDownloadExport(ExportedDataSetModel exportedDataSetModel)
        {
            lock (_locker)
            {
                DownloadExportList.Add(exportedDataSetModel);
            }
        }

        private void UnRegisterDownloadExport(ExportedDataSetModel exportedDataSetModel)
        {
            lock (_locker)
            {
                // Unregistering an absent model is a no-op. A model registered twice loses only
                // one entry per removal.
                if (DownloadExportList != null && DownloadExportList.Contains(exportedDataSetModel))
                {
                    DownloadExportList.Remove(exportedDataSetModel);
                }
            }
        }

        public void CancelAllDownloadingExports()
        {
            lock (_locker)
            {
                foreach (var exportedDataSetModel in DownloadExportList)
                {
                    // Models not yet marked started are skipped. Cancelled models stay listed
                    // until their completion message removes them.
                    if (exportedDataSetModel.DownloadStarted)
                    {
                        exportedDataSetModel.CancellationToken.Cancel();
                    }
                }
            }
        }
    }
}
