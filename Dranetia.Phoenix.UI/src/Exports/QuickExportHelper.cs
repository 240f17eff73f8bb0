/*
 * Builds an export playlist and opens the start-export dialog, either from a context-menu choice
 * or from an existing export. From the menu, the header string picks a time window around a
 * reference time converted to UTC, or opens a custom dialog for the range; each data source then
 * gets one clip with that same window. From an existing export, the data sources are fetched by id
 * and each stored clip's times are copied, along with the export's name, path and protection flag.
 * Both paths call NewPlaylist on the resolved ExportViewModel before adding clips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using Dranetia.Phoenix.UI.Exports;

namespace Dranetia.Phoenix.UI.Exports
{
    public class QuickExportHelper
    {
        public static void ExecuteQuickExportFromContextMenu(IGlobalWindowManager globalWindowManager,
                                                             Window parentWindow,
                                                             ISecurityManager securityManager,
                                                             IDispatcher dispatcher,
                                                             string menuItemHeader,
                                                             DateTime referenceTime,
                                                             IList<ISerDataSource> sourceList)
        {
            // A null or empty header logs a message and returns without showing any dialog.
            if (String.IsNullOrEmpty(menuItemHeader))
            {
                Log.Debug("CommandParameter is unvalid.");
                return;
            }

            //For export clip we need UTC object
            referenceTime = referenceTime.ToUniversalTime();

            // Both bounds start at the reference time, so a header matching none of the cases
            // below gives zero-length clips.
            DateTime start = referenceTime;
            DateTime end = referenceTime;
            ExportEstimateModel estimate = null;

            // Headers are matched by exact equality with the localized menu strings, so the caller
            // must pass the menu item's text unchanged.
            if (menuItemHeader == PhoenixStrings.QuickExport_Custom_ContextMenuButton)
            {
                // The custom dialog starts with the minute before the reference time selected.
                var customRange = new DateTimeRangeNullable(referenceTime.AddMinutes(-1),
                                                            referenceTime);
                var customExportQuickDialogVm = new CustomQuickExportDialogViewModel(securityManager,
                                                                                     sourceList)
                {
                    TimeRange = customRange
                };

                globalWindowManager.ShowCustomQuickExportDialog(customExportQuickDialogVm, parentWindow);

                // The outcome is read from the view model right after the dialog call returns; a
                // cancel ends the export.
                if (customExportQuickDialogVm.IsCanceled)
                {
                    return;
                }

                estimate = customExportQuickDialogVm.ExportEstimate;
                // If the dialog leaves no range, both bounds fall back to the current UTC time,
                // giving a near-zero-length clip.
                start = customExportQuickDialogVm.TimeRange?.Start ?? DateTime.UtcNow;
                end = customExportQuickDialogVm.TimeRange?.End ?? DateTime.UtcNow;
            }
            else if (menuItemHeader == PhoenixStrings.QuickExport_Previous5Mins_ContextMenuButton)
            {
                // Example: a reference of 10:00 UTC gives 09:55 to 10:00; the next-minute cases
                // below extend forward instead, e.g. 10:00 to 10:05.
                start = referenceTime.AddMinutes(-5);
                end = referenceTime;
            }
            else if (menuItemHeader == PhoenixStrings.QuickExport_PreviousMin_ContextMenuButton)
            {
                start = referenceTime.AddMinutes(-1);
                end = referenceTime;
            }
            else if (menuItemHeader == PhoenixStrings.QuickExport_NextMin_ContextMenuButton)
            {
                start = referenceTime;
                end = referenceTime.AddMinutes(1);
            }
            else if (menuItemHeader == PhoenixStrings.QuickExport_Next5Mins_ContextMenuButton)
            {
                start = referenceTime;
                end = referenceTime.AddMinutes(5);
            }

            var exportVm = CommonViewModelLocator.Resolve<ExportViewModel>();
            exportVm.NewPlaylist();

            foreach (var dataSource in sourceList)
            {
                // Every source gets the same start and end and the Preview storage source.
                var clip = new TrimmedClipModel(dataSource,
                                                StorageSource.Preview)
                {
                    Start = start, 
                    End = end
                };

                exportVm.AddTrimmedClip(clip);
            }

            // Only the custom branch sets an estimate; every other choice assigns null.
            exportVm.ExportEstimate = estimate;

            var exportName = PhoenixStrings.UntitledExportPlaylistName;
            // With exactly one source the name is that source's name at the start time plus the
            // start shown in local time; otherwise the default untitled name is used, including
            // when the list is empty.
            if (sourceList.Count == 1)
            {
                exportName = sourceList[0].GetNameAtDate(start) + " " + start.ToLocalTime();
            }

            var viewModel = new StartExportDialogViewModel(globalWindowManager,
                                                           securityManager,
                                                           dispatcher,
                                                           exportVm,
                                                           exportName);
            globalWindowManager.ShowStartExportDialog(viewModel, parentWindow);
        }

        public static async Task ExecuteQuickExport(IGlobalWindowManager globalWindowManager,
                                                    ISecurityManager securityManager,
                                                    IDispatcher dispatcher,
                                                    ExportedDataSetModel export)
        {
            var exportVm = CommonViewModelLocator.Resolve<ExportViewModel>();
            exportVm.NewPlaylist();

            // Ids are taken in clip order, so a source used by several clips appears more than
            // once in the request.
            var ids = export.Export.ExportClips.Select(ec => ec.DataSourceId);
            var dataSources = await export.SerSystem.GetDataSourcesByIdsAsync(ids);

            foreach (var exportClip in export.Export.ExportClips)
            {
                var dataSource = dataSources.FirstOrDefault(ds => ds.ID == exportClip.DataSourceId);

                // Clips whose data source was not returned are skipped, so the playlist can hold
                // fewer clips than the export.
                if (dataSource == null)
                {
                    continue;
                }

                var clip = new TrimmedClipModel(dataSource, StorageSource.Preview)
                {
                    Start = exportClip.StartTime, 
                    End = exportClip.EndTime
                };
                
                exportVm.AddTrimmedClip(clip);
            }

            var viewModel = new StartExportDialogViewModel(globalWindowManager,
                                                           securityManager,
                                                           dispatcher,
                                                           exportVm,
                                                           export.Name)
            {
                AlternateFolderPath = export.ExportPath,
                ExportAlternateLocation = !string.IsNullOrWhiteSpace(export.ExportPath),
                ExportTamperValidation = export.Export.Protected
            };

            // Unlike the context-menu path, no parent window is passed here.
            globalWindowManager.ShowStartExportDialog(viewModel);
        }
    }
}
