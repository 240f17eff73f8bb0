using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    public class PlaybackRequestSequencerTests
    {
        /// <summary>
        /// Logs each step into the shared queue so a test can assert the order. Its Task ends only
        /// when Run finishes or when OnCancelled marks it cancelled.
        /// </summary>
        private class RecordingRequest : IPlaybackRequest
        {
            private readonly TaskCompletionSource<bool> _done = new TaskCompletionSource<bool>();
            private readonly string _name;
            private readonly ConcurrentQueue<string> _log;
            private readonly bool _waitForCancel;

            private readonly ManualResetEventSlim _gate;

            public RecordingRequest(string name, ConcurrentQueue<string> log, bool waitForCancel = false, ManualResetEventSlim gate = null)
            {
                _name = name;
                _log = log;
                _waitForCancel = waitForCancel;
                _gate = gate;
            }

            public Task Task => _done.Task;

            public readonly ManualResetEventSlim Started = new ManualResetEventSlim();

            public async Task Run(CancellationToken token)
            {
                _log.Enqueue(_name + " ran");
                Started.Set();
                if (_waitForCancel)
                {
                    // The 10-second delay ends early only if the sequencer cancels the token. The
                    // cancellation is logged rather than rethrown, so Run still completes the
                    // task.
                    try { await Task.Delay(TimeSpan.FromSeconds(10), token); }
                    catch (TaskCanceledException) { _log.Enqueue(_name + " cancelled while running"); }
                }
                // A gate, when given, holds Run open for up to 10 s, so later requests are queued
                // while this one still runs.
                _gate?.Wait(TimeSpan.FromSeconds(10));
                _done.TrySetResult(true);
            }

            public void OnCancelled()
            {
                _log.Enqueue(_name + " skipped");
                _done.TrySetCanceled();
            }
        }

        [Fact]
        public async Task NewRequest_CancelsTheRunningOneAndRunsAfterIt()
        {
            var log = new ConcurrentQueue<string>();
            using (var sequencer = new PlaybackRequestSequencer())
            {
                var seek = new RecordingRequest("seek", log, waitForCancel: true);
                var seekTask = sequencer.QueuePlaybackRequest(seek);
                // Waiting for Started makes "play" arrive while "seek" runs, not before it starts.
                Assert.True(seek.Started.Wait(TimeSpan.FromSeconds(5)));

                var play = new RecordingRequest("play", log);
                await sequencer.QueuePlaybackRequest(play).WithTimeout();
                await seekTask.WithTimeout();
            }

            Assert.Equal(new[] { "seek ran", "seek cancelled while running", "play ran" }, log.ToArray());
        }

        [Fact]
        public async Task RequestsSupersededBeforeTheyStart_AreSkipped()
        {
            var log = new ConcurrentQueue<string>();
            using (var sequencer = new PlaybackRequestSequencer())
            {
                var gate = new ManualResetEventSlim();
                var first = new RecordingRequest("first", log, gate: gate);
                sequencer.QueuePlaybackRequest(first);
                Assert.True(first.Started.Wait(TimeSpan.FromSeconds(5)));

                // Both are queued while "first" is held by the gate. Only the newest may run;
                // "second" is superseded before it starts.
                var second = sequencer.QueuePlaybackRequest(new RecordingRequest("second", log));
                var third = sequencer.QueuePlaybackRequest(new RecordingRequest("third", log));
                gate.Set();
                await third.WithTimeout();

                Assert.True(second.IsCanceled);
            }

            Assert.Equal(new[] { "first ran", "second skipped", "third ran" }, log.ToArray());
        }
    }
}
