/*
 * Messenger message asking for a playback cell to be added to a sync playback group, with a
 * callback that takes a bool.
 */
using Dranetia.Phoenix.UI.Cell;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class JoinSyncPlaybackGroupMessage : MessageBase
    {
        public ICanDoPlayback VideoCellViewModel { set; get; }
        public Action<bool> Callback { set; get; }


        public JoinSyncPlaybackGroupMessage(ICanDoPlayback viewModel, Action<bool> callback)
        {
            VideoCellViewModel = viewModel;
            Callback = callback;
        }
    }
}
