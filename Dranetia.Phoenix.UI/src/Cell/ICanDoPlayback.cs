using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Used as the interface for a streaming item that can perform playback operations.
    /// </summary>
    public interface ICanDoPlayback : INotifyPropertyChanged, ICanCleanup, GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        /// Gets the Tucson Controller
        /// </summary>
        ITucsonController TucsonController { get; }

        /// <summary>
        /// Gets the curent playback mananger
        /// </summary>
        IPlaybackManager PlaybackManager { get; }

        /// <summary>
        /// Gets the synchronized playback manager
        /// </summary>
        ISyncPlaybackManager SyncPlaybackManager { get; }

        /// <summary>
        /// Returns the current playback manager: Either the synchronized one, of the individual one.
        /// </summary>
        IPlaybackManager GetCurrentPlaybackManager();

        /// <summary>
        /// Gets the data source view model.
        /// </summary>
        IDataSourceViewModel DataSourceViewModel {get;}

        /// <summary>
        /// Returns the current frame rate of the item.
        /// </summary>
        float GetFrameRate();

        /// <summary>
        /// Returns if part of synchronized playback.
        /// </summary>
        bool IsMaster { get; }

        /// <summary>
        /// Gets if loading.
        /// </summary>
        bool IsLoading { get; set; }

        /// <summary>
        /// Gets the buffering precentage.
        /// </summary>
        int BufferingPercent { get; }

        /// <summary>
        /// Starts loading and prevents isLoading from going to false until disposed.
        /// </summary>
        /// <returns>Disposable which must be called to set IsLoading back to false.</returns>
        IDisposable StartStickyLoading();

        /// <summary>
        /// Gets if the system is in playback mode.
        /// </summary>
        bool IsPlaybackMode();

        /// <summary>
        /// Stores the current item state for playback
        /// </summary>
        void BackupSinglePlaybackState();

        /// <summary>
        /// Restores item state from single playback state
        /// </summary>
        Task RestoreSinglePlaybackState();

        /// <summary>
        /// Returns if the item has the permissions for playback.
        /// </summary>
        bool PlaybackPermission { get; }

        /// <summary>
        /// Returns the current stream type of the item.
        /// </summary>
        PipelineType StreamType { get; }

        /// <summary>
        /// Called to set a video permission notification.
        /// </summary>
        void SetVideoPermissionNotification(VcrMode vcrMode);

        /// <summary>
        /// Reloads the cell streams.
        /// </summary>
        void RefreshClips();

        /// <summary>
        /// Gets/sets the playback state.
        /// </summary>
        ISerPlaybackState CollaborativePlaybackState { get; set; }

        /// <summary>
        /// gets/sets whether or not this camera is in a cell that is a part of a sync group
        /// </summary>
        bool IsInSyncGroup { get; set; }

        /// <summary>
        /// Read-only here, so the implementing item owns and updates the stream's error message.
        /// </summary>
        IStreamErrorMessage StreamErrorMessage { get; }

        /// <summary>
        /// Handle an action that needs to be performed by the playback command
        /// </summary>
        /// <param name="action">The action</param>
        /// <returns>true if the item handled the action; otherwise false.</returns>
        bool OnPerformingUserPlaybackAction(UserPlaybackAction action);

        /// <summary>
        /// Called when the streaming item's <see cref="IsLoading"/> property is changed.
        /// </summary>
        void OnBlockedForRebufferingChanged();

        /// <summary>
        /// Gets the ID of the data source configured on this control, otherwise Guid.Empty.
        /// </summary>
        string DataSourceID { get; }

        /// <summary>
        /// Gets whether or not the data source associated with the streaming item is currently streaming.
        /// </summary>
        bool GetStreamingState();

        /// <summary>
        /// Gets the video aspect ratio mode
        /// </summary>
        VideoAspectRatioMode VideoAspectRatio { get; }
    }
}
