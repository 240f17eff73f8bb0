using System;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.ExportPlayer.Controls.Common
{
    /// <summary>
    /// Playback control for a single export clip; seeking, speed and frame stepping are done on the
    /// UI thread.
    /// </summary>
    interface IExportPlaybackControl
    {
        /// <summary>
        /// Assumes this method is called from UI thread
        /// </summary>
        void Seek( DateTime dateTime, bool pauseAfterSeek = false );

        Task OpenFile( ExportClipModel exportClip );

        Task StopPlayer();

        bool IsPaused { get; }

        /// <summary>
        /// Assumes this method is called from UI thread
        /// </summary>
        double PlaybackSpeed { get; set; }

        Task<SnapshotInfo> TakeSnapshot( CancellationToken cancelTok );

        /// <summary>
        /// Assumes this method is called from UI thread
        /// </summary>
        void StepForward();

        /// <summary>
        /// Assumes this method is called from UI thread
        /// </summary>
        void StepBackward();
    }
}
