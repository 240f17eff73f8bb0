/*
 * Runs a batch of clip re-exports one after another and reports their progress to a receiver.
 * Start queues one ReexportTask per clip and hands the queue to a background loop. Each task
 * registers its clip with the configured export decoder, turns the decoder's timestamps into
 * progress, and completes when the decoder calls back with end of stream, with an error, or on
 * cancellation. The service holds two token sources: a batch-wide one that Stop cancels, and a
 * per-clip linked one that CancelCurrentReexport cancels to skip only the running clip. Every task
 * is disposed after its turn, which releases its decoder entry.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.ExportPlayer.Services
{
    public class ReexportService : IReexportService
    {
        /// <summary>
        /// Replaced by Start once Stop has cancelled it, so a later batch on this instance runs
        /// with a fresh token.
        /// </summary>
        private CancellationTokenSource _reexportCts = new CancellationTokenSource();
        /// <summary>
        /// Pending clips of the current batch; the loop dequeues each clip before running it, so
        /// the clip being exported is no longer counted here.
        /// </summary>
        private readonly ConcurrentQueue<ReexportTask> _reexportTasks = new ConcurrentQueue<ReexportTask>();
        /// <summary>
        /// Rebuilt for each clip and linked to _reexportCts, so cancelling it stops only the
        /// running clip, while cancelling the batch source cancels it too.
        /// </summary>
        private CancellationTokenSource _currentReexportCts;
        private readonly ITucsonConfig tucsonConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReexportService"/> class.
        /// </summary>
        /// <param name="tucsonConfig">Tucson configuration information.</param>
        public ReexportService(ITucsonConfig tucsonConfig)
        {
            this.tucsonConfig = tucsonConfig ?? throw new ArgumentNullException(nameof(tucsonConfig));
        }

        /// <inheritdoc cref="IReexportService.Start(IReceiveReexportProgress, ReexportModel)"/>
        public Task Start(IReceiveReexportProgress receiver, ReexportModel reexportModel)
        {
            // Refuses a new batch while any clip of an earlier one is still waiting in the queue.
            if (_reexportTasks.Any())
            {
                throw new InvalidOperationException("Operation in progress.");
            }

            if (_reexportCts.IsCancellationRequested)
            {
                _reexportCts = new CancellationTokenSource();
            }

            // Indices are 1-based, so the first clip is reported to OnReexportStarted as 1.
            for (int i = 0; i < reexportModel.Clips.Count; i++)
            {
                _reexportTasks.Enqueue(
                    new ReexportTask(
                        receiver,
                        reexportModel.Clips[i],
                        reexportModel.ReexportType,
                        reexportModel.DestinationDirectory,
                        tucsonConfig,
                        i + 1));
            }

            // The returned task finishes only after the whole queue has been drained.
            return StartProcessingLoop(receiver);
        }

        private async Task StartProcessingLoop(IReceiveReexportProgress receiver)
        {
            // Set once any clip finishes, and passed to the error callback so the receiver can
            // tell whether an earlier clip of this batch succeeded.
            bool anySuccessful = false;

            // The whole loop runs on the thread pool, so receiver callbacks arrive off the
            // caller's thread.
            await Task.Run(async () =>
            {
                while (_reexportTasks.TryDequeue(out var reexportTask))
                {
                    // A new linked source for each clip: CancelCurrentReexport cancels it for this
                    // clip alone, and it is also cancelled when Stop cancels the batch source.
                    _currentReexportCts = CancellationTokenSource.CreateLinkedTokenSource(_reexportCts.Token);
                    try
                    {
                        // After Stop, each remaining clip is still dequeued but throws here, so
                        // the queue empties without starting any more exports.
                        _reexportCts.Token.ThrowIfCancellationRequested();

                        // Run only registers the export and returns; Completed then waits for the
                        // decoder's end-of-stream, error or cancellation callback.
                        await reexportTask.Run(_currentReexportCts.Token);
                        await reexportTask.Completed;
                        anySuccessful = true;
                    }
                    catch (OperationCanceledException)
                    {
                        // Nothing to do
                    }
                    catch (Exception e)
                    {
                        // A ReexportException carries the decoder's message in a form meant for
                        // the user; any other failure is reported with the generic file-write
                        // error text.
                        string msg = e is ReexportException reexportException ? reexportException.UserFriendlyErrorMessage : PhoenixStrings.FileIOErrorWrite;
                        // The second argument tells whether more clips are still queued after this
                        // one.
                        receiver.OnReexportError(msg, _reexportTasks.Any(), anySuccessful);
                    }
                    finally
                    {
                        // Runs after success, error and cancellation alike, so each clip's
                        // timestamp subscription and decoder entry are released before the next
                        // clip starts.
                        await reexportTask.DisposeAsync();
                    }
                }

                // Completion is still reported after clip errors or a clip skipped with
                // CancelCurrentReexport, but not after Stop.
                if (!_reexportCts.IsCancellationRequested)
                {
                    receiver.ReexportCompleted();
                }
            });
        }

        /// <inheritdoc cref="IReexportService.Stop"/>
        public Task Stop()
        {
            // Cancelling the batch source also cancels the running clip's linked source; the loop
            // then drains the remaining clips without exporting them. The returned task does not
            // wait for that to happen.
            _reexportCts.Cancel();
            return Task.CompletedTask;
        }

        /// <inheritdoc cref="IReexportService.TryOpenFolderAndSelectFile(string)"/>
        public bool TryOpenFolderAndSelectFile(string path)
        {
            // Only an existing directory is accepted; a file path or a missing folder returns
            // false without starting anything.
            if (!Directory.Exists(path))
            {
                return false;
            }

            // The path is quoted so that a folder name with spaces reaches Explorer as one
            // argument.
            Process.Start("explorer.exe", "\"" + path + "\"");
            return true;
        }

        /// <inheritdoc cref="IReexportService.CancelCurrentReexport()"/>
        public void CancelCurrentReexport()
        {
            // Null until the first clip starts; after that it cancels the source of the most
            // recently started clip, and the loop moves on to the next clip.
            _currentReexportCts?.Cancel();
        }
    }

    /// <summary>
    /// Export of a single clip. Run registers it with the decoder, which then calls back through
    /// IReceiveExportMessages. Completed settles on the first of end of stream, error or
    /// cancellation, because every path uses a TrySet call.
    /// </summary>
    internal class ReexportTask : IReceiveExportMessages
    {
        private readonly TaskCompletionSource<Unit> _taskCompletionSource = new TaskCompletionSource<Unit>();
        private readonly IReceiveReexportProgress _receiver;
        private readonly ExportClipModel _exportClipModel;
        private readonly ReexportType _reexportType;
        private readonly int _index;
        private readonly string _destinationDirectory;
        private IDisposable _timestampSubscription = System.Reactive.Disposables.Disposable.Empty;
        /// <summary>
        /// Decoder handle for this export; zero means Run has not registered it yet, which both the
        /// guard in Run and the callbacks check.
        /// </summary>
        private uint _handle;
        private readonly ITucsonConfig _tucsonConfig;
        /// <summary>
        /// Kept so that OnTimestamp can ignore timestamps that arrive after cancellation.
        /// </summary>
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReexportTask"/> class.
        /// </summary>
        /// <param name="receiver">Receiver of reexport messages.</param>
        /// <param name="exportClipModel">Clip to export.</param>
        /// <param name="reexportType">Type of export.</param>
        /// <param name="destinationDirectory">Path to output file.</param>
        /// <param name="tucsonConfig">Tucson configuration information.</param>
        /// <param name="index">The index of the current export task working on.</param>
        public ReexportTask(
            IReceiveReexportProgress receiver,
            ExportClipModel exportClipModel,
            ReexportType reexportType,
            string destinationDirectory,
            ITucsonConfig tucsonConfig,
            int index)
        {
            _receiver = receiver ?? throw new ArgumentNullException(nameof(receiver));
            _exportClipModel = exportClipModel ?? throw new ArgumentNullException(nameof(exportClipModel));
            // Metadata is required up front because the source file, the progress range and the
            // output name all come from it.
            if (exportClipModel.Metadata == null)
            {
                throw new InvalidOperationException("Export clip model must have valid metadata");
            }

            this._reexportType = reexportType;
            this._destinationDirectory = destinationDirectory;
            this._tucsonConfig = tucsonConfig;
            this._index = index;
        }

        /// <summary>
        /// Gets an awaitable Task that represents the completion of this task.
        /// </summary>
        public Task Completed => _taskCompletionSource.Task;

        /// <summary>
        /// Run the export task.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token for cancelation.</param>
        /// <returns>Returns a Task that controls the lifetime of this task.</returns>
        public async Task Run(CancellationToken cancellationToken)
        {
            // A task runs only once; a nonzero handle means it has already been registered.
            if (_handle != 0)
            {
                throw new InvalidOperationException("Export in progress.");
            }

            _cancellationToken = cancellationToken;

            // The decoder calls run on the thread pool; passing the token also stops the work from
            // starting if cancellation came first.
            _handle = await Task.Run(() =>
            {
                IExportTo iet = _tucsonConfig.ExportDecoder;
                var uri = new Uri(_exportClipModel.Metadata.FileInfo.FullName);
                // This task is passed as the message receiver, so the decoder's OnEndOfStream and
                // OnError calls settle Completed.
                var exportHandle = iet.Add(uri.AbsoluteUri, this.BuildOutputPath(), this);
                cancellationToken.ThrowIfCancellationRequested();
                this._timestampSubscription = iet.TimestampProvider.Subscribe(exportHandle, (timesstamp) => this.OnTimestamp(timesstamp.Time));
                // On cancellation the subscription stops and Completed faults with
                // OperationCanceledException, which the service loop treats as a skipped clip
                // rather than an error.
                cancellationToken.Register(() =>
                {
                    this._timestampSubscription.Dispose();
                    this._taskCompletionSource.TrySetException(new OperationCanceledException());
                });
                return exportHandle;
            }, cancellationToken); // ending bracket for Task.Run()

            // Reported only after the handle is set, with the clip's 1-based index.
            _receiver.OnReexportStarted(_exportClipModel.DisplayName, BuildOutputFileName(), _index);
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <inheritdoc cref="IReceiveExportMessages.OnOut()"/>
        public void OnOut()
        {
            if (_handle == 0)
            {
                throw new InvalidOperationException("No export in prgoress.");
            }
        }

        /// <inheritdoc cref="IReceiveExportMessages.OnEndOfStream()"/>
        public void OnEndOfStream()
        {
            if (_handle == 0)
            {
                throw new InvalidOperationException("No export in prgoress.");
            }

            Trace.WriteLine("End of stream");
            // Progress is set to 100 before completing, since the last timestamp may fall outside
            // the clip's range and give no value.
            _receiver.ReexportProgressChanged(100);
            _taskCompletionSource.TrySetResult(default);
        }

        /// <inheritdoc cref="IReceiveExportMessages.OnError(string)"/>
        public void OnError(string errorMessage)
        {
            if (_handle == 0)
            {
                throw new InvalidOperationException("No export in prgoress.");
            }

            // Faults Completed; the service loop turns the ReexportException into the message
            // shown to the user.
            _taskCompletionSource.TrySetException(new ReexportException(errorMessage));
        }

        private void OnTimestamp(NodaTime.Instant time)
        {
            if (_cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var startTime = _exportClipModel.Metadata.StartTime;
            var endTime = _exportClipModel.Metadata.EndTime;
            var currentTime = time.ToDateTimeUtc();
            // GetExportPercentage throws for timestamps outside the clip's start and end; those
            // are dropped here.
            try
            {
                var percentage = this.GetExportPercentage(startTime, endTime, currentTime);
                _receiver.ReexportProgressChanged(percentage);
            }
            catch
            {
                // These assists may show up as end time may be one second less then time stamp
                // is. This isn't a problem as we've previously set the progress to 100%.
            }
        }

        /// <summary>
        /// Worked example: start 10:00:00, end 10:00:40 and current 10:00:10 give 10000 / 40000 *
        /// 100 = 25. DateTime comparison ignores Kind, so start and end are compared with the UTC
        /// current time as they are.
        /// </summary>
        private double GetExportPercentage(DateTime startTime, DateTime endTime, DateTime currentTime)
        {
            if (endTime < startTime)
            {
                throw new ArgumentOutOfRangeException("End time cannot be less than the Start time");
            }

            if (currentTime < startTime || currentTime > endTime)
            {
                throw new ArgumentOutOfRangeException("Current time is not bound by Start and End time");
            }

            var diff = endTime - startTime;
            return ((currentTime - startTime).TotalMilliseconds / diff.TotalMilliseconds) * 100;
        }

        private string BuildOutputFileName()
        {
            // Output file name is
            // [name]@starttime.extension
            // and the name is the camera display name
            // the extension depends upon export type
            var extension = this._reexportType == ReexportType.AVI ? "avi" : "mp4";

            string startTime;
            string outputFileName;

            var temp = this._exportClipModel.Metadata.StartTime;
            temp = temp.ToLocalTime();
            // The local start time is written on a 12-hour clock with an AM/PM designator, then
            // the month without a leading zero, then a GMT offset.
            startTime = temp.ToString("hh-mm-ss tt M-dd-yyyy \"GMT\"zzzz");

            // Depending on offset, time zone string can end in ":00" - We don't want that.
            if (startTime.EndsWith(":00"))
            {
                // Example: an offset ending in '-05:00' becomes '-05'.
                startTime = startTime.Substring(0, startTime.Length - 3);
            }

            // Splitting on the invalid file name characters and joining the pieces removes them,
            // so 'Lobby: Cam 2' becomes 'Lobby Cam 2'.
            outputFileName = string.Concat(this._exportClipModel.DisplayName.Split(Path.GetInvalidFileNameChars()));

            // '#' and any ':' left in the offset are stripped from the whole name, so an offset
            // such as '+05:30' ends up as '+0530'.
            return (outputFileName + "@" + startTime + "." + extension).Replace("#", string.Empty).Replace(":", string.Empty);
        }

        private string BuildOutputPath()
        {
            // The name is built the same way for OnReexportStarted, so the reported name matches
            // the file that is written.
            return Path.Combine(_destinationDirectory, this.BuildOutputFileName());
        }

        /// <summary>
        /// Deletes any unregisted export objects.
        /// </summary>
        /// <returns>Asynchronous task.</returns>
        public async Task DisposeAsync()
        {
            // Dispose of the timestamp subscription
            Interlocked.Exchange(ref this._timestampSubscription, System.Reactive.Disposables.Disposable.Empty).Dispose();
            // Deleting the decoder entry runs on the thread pool, as adding it did in Run.
            await Task.Run(() =>
            {
                _tucsonConfig.ExportDecoder.Delete(_handle);
            });
        }
    }
}
