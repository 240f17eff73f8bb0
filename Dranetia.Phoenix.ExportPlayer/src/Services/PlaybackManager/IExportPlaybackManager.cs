/*
 * Contract for coordinating playback of export clips. It exposes the scrubber view model, the
 * current VCR mode, the speed and the current clip. The player reports position, length, stop,
 * pause, play and end-reached through the On methods. It raises Seeked and EndReached events. It
 * is IDisposable, so its owner is responsible for disposing it.
 */
using System;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.ViewModels;

namespace Dranetia.Phoenix.ExportPlayer.Services.PlaybackManager
{
    public interface IExportPlaybackManager : IDisposable
    {
        event EventHandler<DateTime> Seeked;

        void OnPositionChanged( double position );

        ExportPlaybackScrubberViewModel ScrubberViewModel { get; }

        void OnMediaLengthChanged( double length );

        /// <summary>
        /// Opens a clip for playback
        /// </summary>
        /// <param name="exportClip"></param>
        void OpenFile( ExportClipModel exportClip );

        System.Threading.Tasks.Task StopPlayer();

        VcrMode CurrentVcrMode { get; }

        void OnStopped();
        void OnPaused();
        void OnPlaying();
        void OnEndReached( double lastPlaySpeed );
        
        event EventHandler<EndReachedEventArgs> EndReached;

        double PlaybackSpeed { get; set; }

        ExportClipModel CurrentExportClipFileInfo { get; set; }

        void Initialize();

        void SeekToStart();
    }
}
