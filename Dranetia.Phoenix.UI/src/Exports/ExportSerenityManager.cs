/*
 * Builds, sends and manages video exports through the export repository.
 * CreateSerNewExportFromExportPlaylistModel loads server clip data for each playlist entry through
 * PopulateExportClipSerData, then trims and de-overlaps those clips into export clips with
 * CreateSerNewExportClip, recording unusable entries in a list the caller supplies. The
 * SendAddExportRequest overloads pass the request to the repository and can broadcast a
 * RefreshExportArchiveListMessage. The remaining methods query, estimate, trash, restore, edit,
 * retry or delete exports, and many of them log exceptions and return null, false or a failure
 * code instead of throwing.
 */
namespace Dranetia.Phoenix.UI.Exports
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using GalaSoft.MvvmLight.Messaging;
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.Shared.Util;
    using Dranetia.Phoenix.UI.Cell.Models;
    using Dranetia.Phoenix.UI.Exports.Messages;
    using Dranetia.Phoenix.UI.Playback.Managers;
    using Dranetia.Serenity.Interfaces;
    using Dranetia.Serenity.Resources;

    public class ExportSerenityManager
    {
        private static readonly TimeSpan MIN_EXPORT_CLIP_TIME = TimeSpan.FromSeconds(1);
        private readonly IBookmarkManager _bookmarkManager;
        private readonly IClipManager _clipManager;
        private readonly IDispatcher _dispatcher;
        private readonly ISecurityManager _securityManager;
        private readonly ISerRepository _repository;

        public ExportSerenityManager(ISecurityManager securityManager, IBookmarkManager bookmarkManager, 
            IClipManager clipManager, IDispatcher dispatcher)
        {
            _securityManager = securityManager;
            // The repository is read once here and kept for sending exports and loading data
            // sources, while several query methods below read _securityManager.Repository again on
            // each call.
            _repository = _securityManager.Repository;
            _bookmarkManager = bookmarkManager;
            _clipManager = clipManager;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Returns null when no data source model is given; otherwise the model is asked for clips
        /// between start and end, with false as its third argument.
        /// </summary>
        internal async Task<IReadOnlyCollection<IClipModel>> SendGetClipsRequest(DataSourceViewModel dataSourceModel,
            DateTime start, DateTime end, ClipType clipType)
        {
            IReadOnlyCollection<IClipModel> clips = null;
            if (dataSourceModel != null)
            {
                clips = await dataSourceModel.GetClipsAsync(start, end, false);
            }

            return clips;
        }

        /// <summary>
        /// The repository is only called when the export has at least one clip; a null export or a
        /// null or empty clip list logs a warning and returns FailedToCreateExport. The refresh
        /// message is sent after the repository call finishes, whatever result it returned.
        /// </summary>
        internal async Task<AddExportResultType> SendAddExportRequest(ISerNewExport serNewExport,
            bool refreshExportArchiveList = true)
        {
            if (serNewExport?.Export_Clips?.Count > 0)
            {
                var result = await _repository.AddExport(serNewExport);
                if (refreshExportArchiveList)
                {
                    Messenger.Default.Send(new RefreshExportArchiveListMessage());
                }
                return result;
            }
            Log.Warn("The SerNewExport does not contain any clips.");
            return AddExportResultType.FailedToCreateExport;
        }

        /// <summary>
        /// Same rules as the overload above, applied to the export-to request type; the default
        /// FailedToCreateExport is returned when nothing is sent.
        /// </summary>
        internal async Task<AddExportResultType> SendAddExportRequest(ISerNewExportTo serNewExportTo,
            bool refreshExportArchiveList = true)
        {
            var result = AddExportResultType.FailedToCreateExport;
            
            if (serNewExportTo?.ExportClips?.Count > 0)
            {
                result = await _repository.AddExport(serNewExportTo);
                if (refreshExportArchiveList)
                {
                    Messenger.Default.Send(new RefreshExportArchiveListMessage());
                }
            }
            else
            {
                Log.Warn("The SerNewExportTo does not contain any clips.");
            }

            return result;
        }

        /// <summary>
        /// Runs synchronously and wraps its result in a completed task. A null input yields a null
        /// result; otherwise the fields are copied over, the clip list is copied into a new list,
        /// and a new empty SerNetworkStorageInfo is set as the alternate location.
        /// </summary>
        public Task<ISerNewExportTo> CreateNewExportToFromNewExport(ISerNewExport newExport)
        {
            ISerNewExportTo exportTo = null;

            if (newExport == null)
            {
                return Task.FromResult(exportTo);
            }
            
            exportTo = new SerNewExportTo
            {
                Protect = newExport.Protect,
                Name = newExport.Name,
                Format = newExport.Format,
                ExportClips = newExport.Export_Clips.ToList(),
                AlternateLocation = new SerNetworkStorageInfo(),
                Client = newExport.Client
            };

            return Task.FromResult(exportTo);
        }

        public async Task<ISerNewExport> CreateSerNewExportFromExportPlaylistModel(ExportPlaylistModel export, string name,
            List<ExportClipModel> skippedExportClips, bool alwaysReloadSerData = true)
        {
            // Exports built here always use this fixed container format string, the same one used
            // when rebuilding an export for a retry.
            var serNewExport = new SerNewExport
            {
                Name = name,
                Format = "application/vnd.dranetia.mkvzip",
                Export_Clips = new List<ISerNewExportClip>()
            };

            // First() throws InvalidOperationException on an empty clip list; catching it leaves
            // Client unset, and the loop below then adds nothing, so an export with no clips is
            // returned.
            try
            {
                // Use the first clip's SerDataSource.Client as the client for the SerNewExport instance.
                var firstExportClip = export.Clips.First();
                serNewExport.Client = firstExportClip.DataSource.Client;
            }
            catch (InvalidOperationException)
            {
                Log.Warn("Export requested with no clips.");
            }

            // Cleared first so the list only reports entries skipped by this call; the caller must
            // supply a non-null list.
            skippedExportClips.Clear();
            foreach (var exportClipModel in export.Clips)
            {
                var serData = exportClipModel.SerData;
                // With the default alwaysReloadSerData of true every entry is reloaded; otherwise
                // stale, still-loading or unavailable data is replaced. A thumbnail width of 0
                // skips fetching a snapshot.
                if (alwaysReloadSerData || serData == null || serData.IsLoading || !serData.IsRecordingAvailable)
                {
                    serData = new ExportClipSerDataModel(exportClipModel);
                    await PopulateExportClipSerData(serData, 0);
                }

                // Data still reported as loading after the reload attempt cannot be exported, so
                // the entry is skipped.
                if (serData.IsLoading)
                {
                    skippedExportClips.Add(exportClipModel);
                    Log.Warn("Failed to finish loading SerData for ExportClipModel.");
                }
                else if (!serData.IsRecordingAvailable || serData.Clips == null || serData.Clips.Count == 0)
                {
                    // Must have at least one clip.
                    skippedExportClips.Add(exportClipModel);
                    Log.Warn("No SerClips found for ExportClipModel.");
                }
                else
                {
                    // Add the SerClips to the SerNewExport instance.
                    DateTime? endTimeOfPreviousClip = null;
                    // Sorting by start time lets endTimeOfPreviousClip grow as clips are added, so
                    // overlaps can be detected against only the last added piece.
                    foreach (var clip in serData.Clips.OrderBy(c => c.StartTime))
                    {
                        var clipStartTime = clip.StartTime;
                        var clipEndTime = clip.EndTime;

                        // Adjust the new SerClip's Start/EndTimes to match the requested values.
                        if (clipStartTime < exportClipModel.SavedStart)
                        {
                            clipStartTime = exportClipModel.SavedStart;
                        }

                        if (clipEndTime > exportClipModel.SavedEnd)
                        {
                            clipEndTime = exportClipModel.SavedEnd;
                        }

                        // Overlap with the piece already added is removed. If the previous piece
                        // ended at 10:02, a clip of 10:01–10:04 becomes 10:02–10:04, while a clip
                        // of 10:01–10:02 adds nothing new and is skipped.
                        if (endTimeOfPreviousClip.HasValue && clipStartTime < endTimeOfPreviousClip.Value)
                        {
                            if (clipEndTime > endTimeOfPreviousClip.Value)
                            {
                                clipStartTime = endTimeOfPreviousClip.Value;
                            }
                            else
                            {
                                Log.DebugFormat3("skipping redundant clip from {0} to {1} (previous ends at {2})",
                                    clipStartTime, clipEndTime, endTimeOfPreviousClip);
                                continue; // Live input clips repeat for each clip model
                            }
                        }

                        // After clamping, start passes end only when the clip lies wholly outside
                        // the saved range, e.g. a clip ending at 9:59 for a range starting at
                        // 10:00. The entry is added to the skipped list once per such clip, so it
                        // can appear more than once even if other clips from it were exported;
                        // equal start and end are allowed through.
                        if (clipStartTime > clipEndTime)
                        {
                            skippedExportClips.Add(exportClipModel);
                            Log.Warn("startTime must come before endTime.");
                            continue;
                        }

                        // Looks, in the unsorted clip list, for the first clip that starts at or
                        // before the current start and reaches the saved end, meaning one clip can
                        // cover the rest of the range. For a start of 10:02 and saved end of
                        // 10:05, a clip of 10:00–10:10 qualifies.
                        var exactClip =
                            serData.Clips.FirstOrDefault(c => c.StartTime <= clipStartTime && c.EndTime >= exportClipModel.SavedEnd);
                        // When a different clip covers the rest, a single piece from the current
                        // start to the saved end is added against it and this entry's loop stops;
                        // when the covering clip is the current one, the normal trimmed piece is
                        // added below.
                        if (exactClip != null && exactClip != clip)
                        {
                            var exportClip = CreateSerNewExportClip(exportClipModel.DataSourceID,
                                        clipStartTime,
                                        exportClipModel.SavedEnd,
                                        null,
                                        exactClip);
                            serNewExport.Export_Clips.Add(exportClip);
                            // we have an exact clip, skip the clip-slicing code
                            break;
                        }
                        else
                        {
                            // The trimmed piece is checked once more against its source clip's
                            // bounds by CreateSerNewExportClip.
                            var exportClip = CreateSerNewExportClip(exportClipModel.DataSourceID,
                                        clipStartTime,
                                        clipEndTime,
                                        null,
                                        clip);
                            serNewExport.Export_Clips.Add(exportClip);
                            // Track the EndTime of the clip we just added to the serNewExport.Export_Clips collection.
                            endTimeOfPreviousClip = clipEndTime;
                        }
                    }
                }
            }

            return serNewExport;
        }

        /// <summary>
        /// With a source clip, times outside its bounds are logged and clamped to them; with a null
        /// source, as on the retry path, the times are used unchanged. The encoding ID is copied
        /// straight onto the new clip.
        /// </summary>
        private ISerNewExportClip CreateSerNewExportClip(string dataSourceID, DateTime startTime,
            DateTime endTime, string dataEncodingID, IClipModel sourceClip)
        {
            if (sourceClip != null)
            {
                if (startTime < sourceClip.StartTime)
                {
                    Log.Warn($"The start time ({startTime}) is outside the clip's start time. Clip Info: {ClipDebugInfo(sourceClip)}");
                    startTime = sourceClip.StartTime;
                }
                if (endTime > sourceClip.EndTime)
                {
                    Log.Warn($"The end time ({endTime}) is outside the clip's end time. Clip Info: {ClipDebugInfo(sourceClip)}");
                    endTime = sourceClip.EndTime;
                }
            }

            return new SerNewExportClip
            {
                Data_Source_ID = dataSourceID,
                Start_Time = startTime,
                End_Time = endTime,
                DataEncodingID = dataEncodingID
            };
        }

        /// <summary>
        /// Builds a one-line description of a clip for the warnings above; a missing data source
        /// prints an empty ID.
        /// </summary>
        private string ClipDebugInfo(IClipModel clip)
        {
            return $"DataSourceID:{clip.SerDataSource?.ID}, StartTime:{clip.StartTime}, EndTime:{clip.EndTime}, " +
                   $"ClipType:{clip.ClipType}, Framerate:{clip.Framerate}, DataEncodingID:{clip.DataEncodingID}";
        }

        /// <summary>
        /// These permission checks pass straight to the repository with no exception handling, so
        /// failures reach the caller.
        /// </summary>
        internal Task<bool> CheckHasAddExportPermission(string systemId)
        {
            return _repository.HasAddExportPermission(systemId);
        }

        internal Task<bool> CheckHasAddExportToPermission(string systemId)
        {
            return _repository.HasAddExportToPermission(systemId);
        }

        internal Task<bool> CheckHasAddEstimateExportRequestPermissionAsync(string systemId)
        {
            return _repository.HasAddEstimateExportRequestPermissionAsync(systemId);
        }

        /// <summary>
        /// Rebuilds the request from the stored export's clip ranges and sends it; any exception is
        /// logged and reported as false, so the old export stays in place.
        /// </summary>
        internal async Task<bool> RetryExportPlaylist(ExportedDataSetModel export)
        {
            try
            {
                var serNewExport = CreateSerNewExportFromExportedDataSetModel(export);
                var result = await SendAddExportRequest(serNewExport, false);
                // On a successful retry the old export record is deleted and the list refreshed
                // here once; a failed retry keeps it so it can be retried again. The send is told
                // not to refresh so the list is not reloaded twice.
                if (result == AddExportResultType.Success)
                {
                    // just ignore errors
                    await DeleteExportAsync(export.Export);
                    Messenger.Default.Send(new RefreshExportArchiveListMessage());
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                return false;
            }
        }

        /// <summary>
        /// Copies the stored name, origin system ID and each clip's range and encoding ID without
        /// loading clip data, so no bounds clamping happens.
        /// </summary>
        private ISerNewExport CreateSerNewExportFromExportedDataSetModel(ExportedDataSetModel export)
        {
            var serNewExport = new SerNewExport
            {
                Name = export.Name,
                Format = "application/vnd.dranetia.mkvzip",
                Export_Clips = new List<ISerNewExportClip>(),
                OriginSystemId = export.Export.SystemId
            };

            // no need to load clip serdata to retry export
            foreach (var clip in export.Export.ExportClips)
            {
                var newClip = CreateSerNewExportClip(clip.DataSourceId,
                    clip.StartTime,
                    clip.EndTime,
                    clip.DataEncodingID,
                    null);
                serNewExport.Export_Clips.Add(newClip);
            }

            return serNewExport;
        }

        /// <summary>
        /// Throws when systemId has no value according to HasValue; repository failures are logged
        /// and return null.
        /// </summary>
        internal async Task<ISerExports> GetSerExportsAsync(string systemId)
        {
            if (!systemId.HasValue())
            {
                throw new ArgumentNullException("systemId");
            }

            try
            {
                return await _securityManager.Repository.GetExportGlobalProperties(systemId);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return null;
        }

        /// <summary>
        /// Wraps each returned data set in a new model; returns null when the repository returns
        /// null or throws, so callers cannot tell the two apart.
        /// </summary>
        internal async Task<IList<ExportedDataSetModel>> GetExportsAsync(bool trash = false)
        {
            try
            {
                var exports = await _securityManager.Repository.GetExportsAsync(trash);
                
                if (exports != null)
                {
                    var exportModels = new List<ExportedDataSetModel>();
                    foreach (var exportedDataSet in exports)
                    {
                        exportModels.Add(new ExportedDataSetModel(exportedDataSet));
                    }
                    
                    return exportModels;
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            return null;
        }

        /// <summary>
        /// A null request throws; repository failures are logged and return null.
        /// </summary>
        internal async Task<ISerExportEstimate> GetExportEstimateRequestAsync(ISerEstimateExportRequest estimateExportRequest, string systemId)
        {
            if (estimateExportRequest == null)
            {
                throw new ArgumentNullException("estimateExportRequest");
            }
            try
            {
                return await _securityManager.Repository.GetExportEstimateAsync(estimateExportRequest, systemId);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            
            return null;
        }

        /// <summary>
        /// A null export throws, unlike trash and restore; exceptions from the delete are logged at
        /// info level and give false.
        /// </summary>
        internal async Task<bool> DeleteExportAsync(ISerExport export)
        {
            var success = false;

            if (export == null)
            {
                throw new ArgumentNullException(nameof(export));
            }

            try
            {
                success = await export.DeleteAsync();
            }
            catch (Exception e)
            {
                Log.InfoException(e);
            }

            return success;
        }

        /// <summary>
        /// BadRequest is returned both for a null export and when the call throws, otherwise the
        /// status from the trash call.
        /// </summary>
        internal async Task<HttpStatusCode> TrashExportAsync(ISerExport export)
        {
            var statusCode = HttpStatusCode.BadRequest;

            try
            {
                if (export != null)
                {
                    statusCode = await export.TrashExportAsync();
                }
            }
            catch (Exception e)
            {
                Log.InfoException(e);
            }
            
            return statusCode;
        }

        /// <summary>
        /// A null export throws, but save failures are only logged, so the caller gets no signal
        /// that the edit failed.
        /// </summary>
        internal async Task EditExportAsync(ISerExport export)
        {
            if (export == null)
            {
                throw new ArgumentNullException("export");
            }

            try
            {
                await export.SaveAsync();
            }
            catch (Exception e)
            {
                Log.InfoException(e);
            }
        }

        /// <summary>
        /// Fills the given model with the entry's data source, its video clips in the saved range
        /// and optionally a thumbnail. It returns early, leaving the model unchanged, when the
        /// entry has no data source ID or the data source is not found.
        /// </summary>
        public async Task PopulateExportClipSerData(ExportClipSerDataModel exportClipSerData, int thumbnailWidth = 120)
        {
            var exportClip = exportClipSerData.ExportClipModel;
            if (!exportClip.DataSourceID.HasValue())
            {
                return;
            }

            // Get the SerDataSource that the ExportClipModel's DataSourceID corresponds to.
            var serDataSource = await _repository.DataSources.GetDataSourceAsync(exportClip.DataSourceID, false);
            // A new view model is built for each call, so repeated population replaces the data
            // source rather than reusing it.
            if (serDataSource != null)
            {
                // Populate exportClipSerData.DataSource
                exportClipSerData.DataSource = new DataSourceViewModel(serDataSource, _bookmarkManager, _clipManager, _dispatcher);

                // Get the SerClips for this ExportClipModel.
                var clips = (await _clipManager.GetClipsAsync(serDataSource, exportClip.SavedStart, exportClip.SavedEnd, MediaType.Video, false, true))
                    .OfType<VideoClipModel>()
                    .Where(c =>
                        string.IsNullOrEmpty(exportClip.DataEncodingID) ||
                        string.Equals(exportClip.DataEncodingID, c.DataEncodingID))
                    .ToList<IClipModel>();

                // No matching clips leaves Clips and Thumbnail as they were; the encoding filter
                // above keeps only clips with the entry's DataEncodingID unless that ID is empty.
                if (clips != null && clips.Count > 0)
                {
                    // populate exportClipSerData.Clips
                    exportClipSerData.Clips = new ReadOnlyCollection<IClipModel>(clips);

                    // Only the first matching clip is used for the snapshot, taken at the saved
                    // start time.
                    if (thumbnailWidth > 0)
                    {
                        // Use the first clip to get the Thumbnail
                        var clip = clips.First();
                        if (clip.SerClip != null)
                        {
                            // the SerClip will dispose itself when there aren't any bindings left.
                            var thumbnail = await clip.SerClip.GetSnapShotAsync(exportClip.SavedStart, thumbnailWidth);

                            // A frozen image can be read from threads other than the one that
                            // created it; an image that cannot be frozen is still assigned as is.
                            if (thumbnail != null && thumbnail.CanFreeze)
                            {
                                thumbnail.Freeze();
                            }

                            // populate exportClipSerData.Thumbnail
                            exportClipSerData.Thumbnail = thumbnail;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null export or an exception gives false; exceptions are logged at debug level.
        /// </summary>
        internal async Task<bool> RestoreExportAsync(ISerExport export)
        {
            var success = false;
            try
            {
                if (export != null)
                {
                    success = await export.RestoreExportAsync();
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            
            return success;
        }

    }
}
