/*
 * Defines how recorded clips are looked up for a data source. GetClipsAsync takes an optional UTC
 * time window and an optional media type, all null by default, plus edge and export flags. The
 * previous and next lookups search from a given time, with an optional clip type and an optional
 * storage filter. ClearClipCache works on one data source id at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public interface IClipManager
    {
        Task<IList<IClipModel>> GetClipsAsync(ISerDataSource dataSource, DateTime? startTimeUtc = default, DateTime? endTimeUtc = default, MediaType? mediaType = default, bool edge = false, bool isExport = false);
        Task<IClipModel> GetPreviousClipAsync(ISerDataSource dataSource, DateTime currentTime, ClipType clipType = default, bool edge = false, StorageSource? storageFilter = default);
        Task<IClipModel> GetNextClipAsync(ISerDataSource dataSource, DateTime currentTime, ClipType clipType = default, bool edge = false, StorageSource? storageFilter = default);
        Task ClearClipCache(string dataSourceID);
        Task<IClipModel> GetAnyClipAsync(ISerDataSource dataSource, StorageSource storageFilter);
    }
}
