using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.ControlOrder;
using Dranetia.Phoenix.UI.Playback.Managers;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// Control orders: the playback a collaborating client asks for is run on this client's playback manager.
    /// </summary>
    public class ControlOrderTests
    {
        /// <summary>
        /// One fixed UTC time is both start and end of every request, so the seek after a pause can
        /// be matched against it.
        /// </summary>
        private static readonly DateTime Anchor = new DateTime(2016, 3, 1, 10, 0, 0, DateTimeKind.Utc);

        private static PlayParameter Request(double speed, DecoderOperation operation)
        {
            return new PlayParameter(speed, Anchor, Anchor, operation);
        }

        [Fact]
        public async Task PlayStepAndLiveRequests_RunTheMatchingPlaybackCall()
        {
            var manager = Substitute.For<IPlaybackManager>();
            var play = Request(2, DecoderOperation.Play);

            await new PlaybackCommandExecutor(manager, play).RunPlayParameterCommand();
            await new PlaybackCommandExecutor(manager, Request(0, DecoderOperation.NextFrame)).RunPlayParameterCommand();
            await new PlaybackCommandExecutor(manager, Request(0, DecoderOperation.PreviousFrame)).RunPlayParameterCommand();
            await new PlaybackCommandExecutor(manager, PlayParameter.CreateLivePlayParameter(500)).RunPlayParameterCommand();

            // The request object itself is handed to Play, with false as the second argument.
            await manager.Received(1).Play(play, false);
            await manager.Received(1).StepForward();
            await manager.Received(1).StepBack();
            await manager.Received(1).GoLive();
        }

        [Fact]
        public async Task APause_PlaysFromTheAnchorFirst_ThenSeeksToItOnceStopped()
        {
            var manager = Substitute.For<IPlaybackManager>();
            // A speed of 0 reports the playback as stopped, the state in which the executor seeks
            // to the anchor.
            manager.Speed.Returns(0);
            var pause = Request(0, DecoderOperation.Paused);

            await new PlaybackCommandExecutor(manager, pause).RunPlayParameterCommand();

            // The order is checked: play from the anchor first, then seek to it.
            Received.InOrder(() =>
            {
                manager.Play(pause, false);
                manager.Seek(Anchor, true);
            });
        }

        [Fact]
        public async Task AnOperationWithoutAPlaybackCall_IsRefused()
        {
            var manager = Substitute.For<IPlaybackManager>();

            await Assert.ThrowsAsync<InvalidOperationException>(
                () => new PlaybackCommandExecutor(manager, Request(1, DecoderOperation.Queue)).RunPlayParameterCommand());
            // The refusal comes before any call reaches the playback manager.
            Assert.Empty(manager.ReceivedCalls());
        }
    }
}
