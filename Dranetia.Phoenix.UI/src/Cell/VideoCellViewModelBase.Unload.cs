using System;
using System.ComponentModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// The parts of the cell's life the other parts call: letting go of the video, the cleanup
    /// after Cleanup, reading a live stream error and following its own property changes.
    /// </summary>
    partial class VideoCellViewModelBase
    {
        /// <summary>
        /// Stops what plays along with the video (audio, the streaming state) before the controller
        /// is let go; anyone still waiting for the video to show is released.
        /// </summary>
        private async Task UnloadVideoAsync()
        {
            _videoShowing.TrySetResult(false);
            if (AudioViewModel != null)
            {
                await AudioViewModel.Stop();
            }

            StreamingStateChanged();
        }

        /// <summary>
        /// The cleanup that has to wait: the controller is stopped and disposed, and the parts that
        /// hold on to the cell let go of it.
        /// </summary>
        private async Task CleanupAsync()
        {
            try
            {
                await DisposeTucsonController();
                AudioViewModel?.Cleanup();
                PixelSearchViewModel?.Cleanup();
                VideoStatsViewModel?.Dispose();
                ElementCreationMonitor?.Dispose();
                PropertyChanged -= VideoCellViewModelBase_PropertyChanged;
                Messenger.Default.Unregister(this);
                _memoryManager?.Unregister(_memoryManagerRegistrationKey);
            }
            catch (Exception e)
            {
                Log.WarnException(e);
            }
        }

        /// <summary>
        /// A live stream's error as the cell shows it: an offline source says so, any other error
        /// is shown as the stream reported it.
        /// </summary>
        private IStreamErrorMessage InterpretLiveError(BasicStreamErrorMessage message, bool isLoading)
        {
            if (SourceOffline)
            {
                return new AdHocStreamErrorMessage(StreamError.DataSourceOffline, true);
            }

            if (isLoading)
            {
                Log.Debug($"Stream error {message.StreamError} while loading.");
            }

            return message;
        }

        /// <summary>
        /// The caption drawn over the video follows ShowCameraNameAndDateStamp.
        /// </summary>
        private void VideoCellViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShowCameraNameAndDateStamp))
            {
                Element?.Overlay?.OnUpdateRequested(this);
            }
        }
    }
}
