/*
 * Lets a cell query playback state: whether the user has permission, whether sync or single
 * playback is active, whether playback mode is on, the current playback manager, and the data
 * sources grouped in the current playback.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public interface ICellPlaybackHelper
    {
        bool HasPlaybackPermission();

        bool HasSyncPlaybackTriggered();

        bool IsSyncPlaybackActive();

        bool IsSinglePlaybackActive();

        bool IsPlaybackMode();

        IPlaybackManager GetCurrentPlaybackManager();

        /// <summary>
        /// Returns a List, so callers get a mutable collection of the data sources in the group.
        /// </summary>
        List<ISerDataSource> GetCurrentPlaybackGroup();
    }
}
