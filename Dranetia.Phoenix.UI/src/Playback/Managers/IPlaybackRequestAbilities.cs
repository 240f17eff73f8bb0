/*
 * Defines a narrow view of a playback controller. It repeats the Position, Speed and VCR-mode
 * members of IPlaybackManager, and adds the current play parameter, a nullable
 * PullPositionTimerLock time, the current members as a read-only list, the master item and the
 * hooks for command feedback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public interface IPlaybackRequestAbilities
    {
        DateTime Position { get; set; }
        double Speed { get; set; }
        VcrMode CurrentVcrMode { get; set; }
        Task SetCurrentVcrModeAsync(VcrMode value);
        PlayParameter CurrentPlayParameter { get; set; }
        bool SuspendCommands { get; }
        DateTime? PullPositionTimerLock { get; set; }
        IReadOnlyList<ICanDoPlayback> GetCurrentMembers();
        ICanDoPlayback GetMasterItem();
        void FirePlaybackCommandFeedbackChangedEvent(PlaybackCommandFeedback feedbackType);
        void OnPlaybackCommandExecuting();
    }
}
