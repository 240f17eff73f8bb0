using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Services;
using Dranetia.Phoenix.ExportPlayer.ViewModels;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.Services.Video;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Xunit;

namespace Dranetia.Phoenix.Tests.ExportPlayer
{
    /// <summary>
    /// Playing: the scrubber's range, audio and the keyboard shortcuts. The cells and the playback manager over them
    /// hold WPF drag-and-drop commands, which Mono cannot load, so they are not driven here.
    /// </summary>
    public class PlaybackTests
    {
        private static readonly DateTime Start = new DateTime(2016, 3, 1, 10, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Just holds the controller through which the audio view model follows the playback
        /// position.
        /// </summary>
        private sealed class Cell : IHaveTucsonController
        {
            public ITucsonController TucsonController { get; set; }
        }

        [Fact]
        public void ScrubberSpansTheLoadedClips()
        {
            // InlineDispatcher runs work on the calling thread, so the range properties update
            // before the asserts.
            var scrubber = new ExportPlaybackScrubberViewModel(new InlineDispatcher());
            scrubber.ClipStart = Start;
            scrubber.ClipEnd = Start.AddMinutes(30);

            Assert.Equal(Start, scrubber.StartRange);
            Assert.Equal(Start.AddMinutes(30), scrubber.EndRange);
            Assert.Equal(30, scrubber.ScopeInMinutes);

            // An end before the start gives a scope of 0, never a negative one.
            scrubber.ClipEnd = Start.AddMinutes(-1);
            Assert.Equal(0, scrubber.ScopeInMinutes);
        }

        [Fact]
        public async Task AudioOfAClipPlaysFromTheStartAndUnmutesAtThePlayPosition()
        {
            using (var files = new ExportFiles())
            {
                string mkv = files.Mkv("clip.mkv", TimeSpan.FromSeconds(10), Start, withAudio: true);
                var clip = new ExportClipModel(new ClipMetadata { FileInfo = new FileInfo(mkv), StartTime = Start, EndTime = Start.AddSeconds(10), HasAudio = true });
                // Playback starts at the clip's first instant at rate 1.0.
                var start = new PlayParameter(1.0, Instant.FromDateTimeUtc(Start), SystemClock.Instance.GetCurrentInstant(), DecoderOperation.Play, 1.0);
                var player = new AudioPlayer();
                var controllers = new TucsonControllerFactory(new TucsonConfig(new TimestampProvider()), SystemClock.Instance);
                var cell = new Cell();
                cell.TucsonController = controllers.CreateForXportPlayer(new ElementCreationMonitor(), new VideoEndPoint(clip.VideoUri.AbsoluteUri), start, null, player,
                    new VideoConfiguration(PipelineType.None));
                var audio = new ExportAudioViewModel(player, cell);

                // Initialize loads the clip's file into the player along with the start parameter.
                await audio.Initialize(clip, start);

                Assert.True(audio.HasAudio);
                Assert.Equal(new Uri(mkv).AbsoluteUri, player.Source);
                Assert.Same(start, player.PlayParameter);

                audio.ToggleMuteCommand.Execute(true);
                Assert.True(audio.IsMuted);
                // Pausing at 4 s moves the play position while audio is muted.
                await cell.TucsonController.PlaybackController.Pause(Instant.FromDateTimeUtc(Start.AddSeconds(4)));
                // Unmuting resyncs the player to that position, not to where it was muted.
                audio.ToggleMuteCommand.Execute(false);
                Assert.False(audio.IsMuted);
                Assert.Equal(Start.AddSeconds(4), player.PlayParameter.Time.ToDateTimeUtc());

                // Reset unloads the player and drops the clip.
                await audio.Reset();
                Assert.False(player.IsLoaded);
                Assert.Null(audio.ExportClip);
            }
        }

        [Fact]
        public void KeyboardShortcutsTriggerTheirActions()
        {
            var messenger = new Messenger();
            var triggered = new List<KeyMappingTriggered>();
            // Records every message in order.
            messenger.Register<KeyMappingTriggered>(this, triggered.Add);
            var shortcuts = new VxPlayerKeyboardShortcutManager(messenger);

            Assert.True(shortcuts.OnKeypress(new KeyCombination(System.Windows.Input.Key.Space, System.Windows.Input.ModifierKeys.None), KeyMessageBase.KeyPressType.KeyDown));
            Assert.True(shortcuts.OnKeypress(new KeyCombination(System.Windows.Input.Key.Right, System.Windows.Input.ModifierKeys.Control), KeyMessageBase.KeyPressType.KeyUp));
            // An unmapped key reports false and sends no message.
            Assert.False(shortcuts.OnKeypress(new KeyCombination(System.Windows.Input.Key.Q, System.Windows.Input.ModifierKeys.None), KeyMessageBase.KeyPressType.KeyDown));

            Assert.Equal(new List<PhoenixAction> { PhoenixAction.PlayPause, PhoenixAction.NextClip }, triggered.ConvertAll(t => t.Action));
            // The press type passes through unchanged, so key-up shortcuts arrive as KeyUp.
            Assert.Equal(KeyMessageBase.KeyPressType.KeyUp, triggered[1].PressType);
        }
    }
}
