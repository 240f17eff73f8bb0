using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.Messages;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// Tabs in multi-tab sync mode follow each other's playback through the messenger; a peer's pause comes as a change
    /// without a play parameter.
    /// </summary>
    public class MultiTabSyncTests
    {
        [Fact]
        public async Task APeersPause_PausesThisTab()
        {
            var manager = new SyncPlaybackManager(new PlaybackScrubberBaseViewModel(new InlineDispatcher(), null, false), null, new SchedulerFactory());
            manager.IsMultiTabSyncModeEnabled = true;
            try
            {
                await manager.Play(1.0);
                Assert.Equal(VcrMode.Play, manager.CurrentVcrMode);

                Messenger.Default.Send(new MultiTabSyncPlaybackChangeMessage(null));

                Assert.Equal(VcrMode.Pause, manager.CurrentVcrMode);
            }
            finally
            {
                manager.IsMultiTabSyncModeEnabled = false;
            }
        }
    }
}
