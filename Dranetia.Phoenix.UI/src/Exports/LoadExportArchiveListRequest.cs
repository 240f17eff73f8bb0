/*
 * Refreshes a shared view-model list of exports from the server while keeping the existing item
 * objects. Execute fetches either the active or the trash-bin exports and indexes the current list
 * by system id and export id. It updates matching items in place, inserts unknown ones at the
 * front and then removes items the server no longer returned. Cancel sets a flag that Execute
 * checks after each item, so a cancelled run stops partway and keeps the changes already made.
 */
namespace Dranetia.Phoenix.UI.Exports
{
    using System.Threading.Tasks;
    using Dranetia.Phoenix.Common.Logging;
    using System.Linq;
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
    using System.Collections.Generic;
    using System;

    internal class LoadExportArchiveListRequest
    {
        private readonly ExportSerenityManager _exportSerenityManager;
        private readonly ThreadSafeListWrapper<ExportedDataSetModel> _exportList;
        private readonly bool _trashBin;
        private bool _isCancelled;

        public LoadExportArchiveListRequest(ExportSerenityManager exportSerenityManager,ThreadSafeListWrapper<ExportedDataSetModel> exportList, bool trashBin)
        {
            _exportSerenityManager = exportSerenityManager;
            _exportList = exportList;
            _trashBin = trashBin;
        }

        internal async Task Execute()
        {
            var exports = await _exportSerenityManager.GetExportsAsync(_trashBin);

            if (exports == null)
            {
                Log.Warn("Exports were not refreshed because the server call failed.");
                return;
            }

            Dictionary<string, ExportedDataSetModel> listOnViewModel;

            try
            {
                // The dictionary is built off the calling thread; two items with the same key make
                // ToDictionary throw ArgumentException, and the refresh is abandoned before
                // anything changes.
                listOnViewModel = await Task.Run(() =>
                    _exportList.ToDictionary(e => GetLookupKey(e)));
            }
            catch (ArgumentException e)
            {
                Log.WarnException(e);
                return;
            }

            // Merge the export list from the model into the export list on the view model
            foreach (var exportFromServer in exports.OrderBy(t => t.Initiated))
            {
                var export = exportFromServer.Export;

                // Now find the exported data set with the same key that is on the view model, if any
                var edsm = listOnViewModel.Find(GetLookupKey(exportFromServer));

                // Found one in the old list ... 
                if (edsm != null)
                {
                    // ... hence, update it.
                    edsm.Export = export;
                    edsm.PercentComplete = export.PercentComplete;
                    edsm.Status = export.Status;
                    edsm.Completed = export.Completed;
                    edsm.Export.Size = export.Size;
                    // The view-model size is the server size times 1024, so a size of 2 becomes
                    // 2048.
                    edsm.Size = export.Size * 1024d;

                    edsm.HasManageExportPermission = export.CanDelete;
                    edsm.HasDownloadExportPermission = export.HasDownloadExportPermission;
                    edsm.Initiated = export.Initiated;
                    // Remaining is a number of seconds; 90 becomes a TimeSpan of 1 minute 30
                    // seconds.
                    var timeSpan = TimeSpan.FromSeconds(export.Remaining);
                    edsm.Remaining = timeSpan;
                    // tag to remove it from collection
                    listOnViewModel.Remove(GetLookupKey(exportFromServer));
                }
                else
                {
                    // ... otherwise, it is a new item and must be added
                    _exportList.Insert(0, exportFromServer);
                }

                if (_isCancelled)
                {
                    return;
                }
            }

            // anything else removed from the server query must be removed here
            foreach (var export in listOnViewModel.Values)
            {
                _exportList.Remove(export);

                if (_isCancelled)
                {
                    return;
                }
            }
        }

        internal void Cancel()
        {
            _isCancelled = true;
        }

        private string GetLookupKey(ExportedDataSetModel e)
        {
            // Combining the system id with the export id keeps exports that share an id on
            // different systems apart.
            return e.Export.SystemId + "_" + e.Export.Id;
        }
    }
}
