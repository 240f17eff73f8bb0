/*
 * Holds the playback view of one data source: the storage it reads from, the loaded clips within a
 * time range, and the permanent and temporary bookmarks. Callers set the range, then request or
 * move between clips relative to a time. Flags limit the view to downloaded clips and report when
 * none exist. Cleanup releases the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Common.Paging;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    public interface IDataSourceViewModel
    {          
        /// <summary>
        /// The time window that Clips is loaded for. SetClipRange can change it without reloading.
        /// </summary>
        DateTimeRange ClipRange { get; set; }
        ISerDataSource SerDataSource { get; }
        ISerDataStorage SerDataStorage { get; set; }
        bool UseEdgeDataStorage { get; set; }

        string DataEncodingID { get; set; }
        RangedBatchedObservableCollection<IClipModel> Clips { get; }
        System.ComponentModel.ICollectionView Bookmarks { get; }
        ObservableCollection<BookmarkModel> TemporaryBookmarks { get; }
        /// <summary>
        /// A synchronous check against the clips already loaded, unlike the asynchronous next and
        /// previous lookups below.
        /// </summary>
        bool ClipExistsAtTime(DateTime testTime);
        Task<IClipModel> GetNextClipAsync(DateTime currentTime);
        Task<IClipModel> GetPreviousClipAsync(DateTime currentTime);
        bool HasDataSourceId(string dataSourceId);
        void Cleanup();
        Task<IReadOnlyCollection<IClipModel>> RequestClipsAsync();
        /// <summary>
        /// When updateClips is false, only the range is stored and Clips keeps its current
        /// contents.
        /// </summary>
        void SetClipRange(DateTimeRange clipRange, bool updateClips = true);
        bool DownloadedClipsOnly { get; set; }
        bool NoDownloadedClips { get; set; }
    }
}
