/*
 * Exposes the playback transport controls as commands that can be bound. Play/pause, fast forward
 * and fast reverse take a bool argument, and jump-to-time takes DateTimeEventArgs. The clip
 * navigation commands are plain ICommand. OnPerformingUserPlaybackAction receives a
 * UserPlaybackAction and returns a bool.
 */
using System.Windows.Input;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public interface IPlaybackCommands
    {
        IAsyncCommand<bool> PlayPauseCommand { get; }
        IAsyncCommand GoLiveCommand { get; }
        IAsyncCommand<bool> FastForwardCommand { get; }
        IAsyncCommand<bool> FastReverseCommand { get; }
        IAsyncCommand StepForwardCommand { get; }
        IAsyncCommand StepBackCommand { get; }
        IAsyncCommand SkipBackCommand { get; }
        IAsyncCommand<DateTimeEventArgs> JumpToTimeCommand { get; }
        ICommand PreviousClipCommand { get; }
        ICommand NextClipCommand { get; }
        bool OnPerformingUserPlaybackAction(UserPlaybackAction action);
    }
}
