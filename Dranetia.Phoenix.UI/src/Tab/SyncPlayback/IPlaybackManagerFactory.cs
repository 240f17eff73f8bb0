/*
 * Hands out playback managers. Sync managers are found by string key and type, and plain managers
 * by a playback-capable cell and type. UnRegister releases a key.
 */
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Cell;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public interface IPlaybackManagerFactory
    {
        ISyncPlaybackManager Get(string key, PlaybackManagerType type);
        
        void UnRegister(string key);
        IPlaybackManager Get(ICanDoPlayback cell, PlaybackManagerType playbackManagerType);
    }
}
