using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Services;
using Dranetia.Phoenix.ExportPlayer.ViewModels;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Xunit;

namespace Dranetia.Phoenix.Tests.ExportPlayer
{
    /// <summary>
    /// Re-export: the service writes each chosen clip through the engine's export decoder and reports its progress;
    /// a failed clip is reported and the others go on.
    /// </summary>
    public class ReexportTests : IDisposable
    {
        /// <summary>
        /// Fixed UTC start. Each clip's metadata spans Start to Start + 5 s, the same length as the
        /// file written for it.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2016, 3, 1, 10, 0, 0, DateTimeKind.Utc);

        private readonly ExportFiles _files = new ExportFiles();

        public void Dispose()
        {
            _files.Dispose();
        }

        /// <summary>
        /// Records every callback as a string in arrival order. The lock is there because callbacks
        /// may arrive on a thread other than the test's.
        /// </summary>
        private sealed class Progress : IReceiveReexportProgress
        {
            private readonly TaskCompletionSource<bool> _completed = new TaskCompletionSource<bool>();

            public List<string> Events { get; } = new List<string>();

            public Task Completed => _completed.Task;

            public void OnReexportStarted(string inputClipName, string outputClipName, int clipIndex) => Add($"started {clipIndex} {inputClipName}");

            public void ReexportProgressChanged(double percentComplete) => Add($"progress {percentComplete}");

            public void ReexportCompleted()
            {
                Add("completed");
                // TrySetResult, not SetResult, so a second completion callback does not throw.
                _completed.TrySetResult(true);
            }

            public void OnReexportError(string errorMessage, bool hasNextClip, bool anySuccessful) => Add($"error next={hasNextClip} anySuccessful={anySuccessful}");

            public void ShowSlowExportWarning() => Add("slow");

            private void Add(string e)
            {
                lock (Events)
                {
                    Events.Add(e);
                }
            }
        }

        private ExportClipModel Clip(string name, bool exists = true)
        {
            // A clip that does not exist has only a path and no file, so its re-export fails.
            string path = exists ? _files.Mkv(name + ".mkv", TimeSpan.FromSeconds(5), Start, false) : _files.PathOf(name + ".mkv");
            return new ExportClipModel(new ClipMetadata { FileInfo = new FileInfo(path), StartTime = Start, EndTime = Start.AddSeconds(5) });
        }

        private static async Task<Progress> Reexport(ReexportModel model)
        {
            var progress = new Progress();
            var service = new ReexportService(new TucsonConfig(new TimestampProvider()));
            await service.Start(progress, model);
            // Waits for ReexportCompleted for at most 20 s. On timeout the events are incomplete
            // and the assertions fail rather than the test hanging.
            await Task.WhenAny(progress.Completed, Task.Delay(TimeSpan.FromSeconds(20)));
            return progress;
        }

        [Fact]
        public async Task ChosenClipsAreWrittenToTheDestination()
        {
            string destination = Directory.CreateDirectory(_files.PathOf("out")).FullName;
            var model = new ReexportModel { DestinationDirectory = destination, ReexportType = ReexportType.AVI };
            model.Clips.Add(Clip("Lobby"));
            model.Clips.Add(Clip("Door"));

            Progress progress = await Reexport(model);

            // Clip indexes are 1-based, in the order the clips were added.
            Assert.Equal(new[] { "started 1 Lobby", "progress 100", "started 2 Door", "progress 100", "completed" }, progress.Events);
            // Sorting by name puts Door first, so written[0] belongs to model.Clips[1].
            string[] written = Directory.GetFiles(destination).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(2, written.Length);
            Assert.StartsWith("Door@", written[0]);
            Assert.EndsWith(".avi", written[0]);
            // For this source the written file is byte for byte the input clip, even under the
            // .avi name.
            Assert.Equal(File.ReadAllBytes(model.Clips[1].Metadata.FileInfo.FullName), File.ReadAllBytes(Path.Combine(destination, written[0])));
        }

        [Fact]
        public async Task FailedClipIsReportedAndTheNextStillWritten()
        {
            string destination = Directory.CreateDirectory(_files.PathOf("out")).FullName;
            var model = new ReexportModel { DestinationDirectory = destination, ReexportType = ReexportType.MP4 };
            model.Clips.Add(Clip("Missing", exists: false));
            model.Clips.Add(Clip("Door"));

            Progress progress = await Reexport(model);

            // hasNextClip is true because Door remains. anySuccessful is false because nothing has
            // been written yet. The batch still ends with completed.
            Assert.Equal(new[] { "started 1 Missing", "error next=True anySuccessful=False", "started 2 Door", "progress 100", "completed" }, progress.Events);
            Assert.Single(Directory.GetFiles(destination, "Door@*.mp4"));
        }

        [Fact]
        public async Task ABatchAfterAStopIsStillWritten()
        {
            string destination = Directory.CreateDirectory(_files.PathOf("out")).FullName;
            var model = new ReexportModel { DestinationDirectory = destination, ReexportType = ReexportType.MP4 };
            model.Clips.Add(Clip("Door"));
            var progress = new Progress();
            var service = new ReexportService(new TucsonConfig(new TimestampProvider()));

            // A Stop with no batch running must not keep a later Start from writing.
            await service.Stop();
            await service.Start(progress, model);
            await Task.WhenAny(progress.Completed, Task.Delay(TimeSpan.FromSeconds(20)));

            Assert.Equal(new[] { "started 1 Door", "progress 100", "completed" }, progress.Events);
            Assert.Single(Directory.GetFiles(destination, "Door@*.mp4"));
        }

        [Fact]
        public void ErrorAndAbortDialogsContinueOnlyWhenAClipIsLeft()
        {
            var service = new ReexportService(new TucsonConfig(new TimestampProvider()));
            // With no clip left, Continue cannot run. Abort closes the window with a result that
            // ShouldContinue reads as false.
            var lastClipError = new ReexportErrorWindowViewModel(_files.Folder, "Door", "Disk full", false, true, service);
            var window = new ClosedDialog();

            Assert.False(lastClipError.ContinueCommand.CanExecute(window));
            lastClipError.AbortCommand.Execute(window);
            Assert.True(window.Closed);
            Assert.False(ReexportErrorWindowViewModel.ShouldContinue(window.DialogResult));
            // An empty clip name is rejected at construction.
            Assert.Throws<ArgumentException>(() => new ReexportErrorWindowViewModel(_files.Folder, "", "Disk full", true, false, service));

            // With a clip left, Continue runs and its result reads as continue.
            var abort = new AbortReexportWindowViewModel(hasNextClip: true);
            window = new ClosedDialog();
            Assert.True(abort.ContinueCommand.CanExecute(window));
            abort.ContinueCommand.Execute(window);
            Assert.True(AbortReexportWindowViewModel.ShouldContinue(window.DialogResult));
        }
    }
}
