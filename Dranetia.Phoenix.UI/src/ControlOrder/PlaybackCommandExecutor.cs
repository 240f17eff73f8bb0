/*
 * Translates one PlayParameter into calls on a playback manager. Live parameters go live and
 * frame-step operations step once. Playing or Paused operations either play or run a
 * play-then-seek pause routine. Orders create one executor per command with the target manager and
 * parameter, then call RunPlayParameterCommand.
 */
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Playback.Managers;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class PlaybackCommandExecutor
    {
        public PlaybackCommandExecutor(IPlaybackManager playbackManager, PlayParameter param)
        {
            PlaybackManager = playbackManager;
            PlayParameter = param;
        }

        public IPlaybackManager PlaybackManager { get; }
        public PlayParameter PlayParameter { get; }

        public Task RunPlayParameterCommand()
        {
            // Live is checked before DecoderOperation, so a live parameter goes live whatever its
            // operation says.
            if (PlayParameter.IsLive())
            {                
                return PlaybackManager.GoLive();
            }
            else
            {
                switch (PlayParameter.DecoderOperation)
                {
                    case DecoderOperation.NextFrame:
                        return PlaybackManager.StepForward();
                    case DecoderOperation.PreviousFrame:
                        return PlaybackManager.StepBack();
                    case DecoderOperation.Playing:
                    case DecoderOperation.Paused:
                        // Playing and Paused share this branch, and IsPaused decides between them,
                        // not the enum value alone.
                        if (PlayParameter.IsPaused())
                        {
                            return RunPauseParameterCommand(PlayParameter);
                        }
                        else
                        {
                            return PlaybackManager.Play(PlayParameter, false);
                        }
                    default:
                        // The method is not async, so this is thrown synchronously rather than
                        // returned as a faulted task.
                        throw new InvalidOperationException($"Unknown DecoderOperation, {PlayParameter.DecoderOperation}.");
                }
            }
        }

        /// <summary>
        /// Game plan on pausing video, due to a bug in the teleporter, 
        /// if the pause command is sent before the anchor time, it will ignore the anchor and send back the latest frame.
        /// </summary>
        private Task RunPauseParameterCommand(PlayParameter param)
        {
            // Task.Run wraps both steps in one returned task, so the seek is awaited only after
            // Play completes.
            return Task.Run(async () =>
            {
                await PlaybackManager.Play(param, false);

                // Seeks to the anchor only if the speed is 0 after Play. The anchor is converted
                // to a UTC DateTime for Seek.
                if (PlaybackManager.Speed == 0)
                {
                    await PlaybackManager.Seek(param.Anchor.ToDateTimeUtc());
                }
            });
        }
    }
}
