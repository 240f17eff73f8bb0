/*
 * Plays a server-side export through an external player process. StreamExport loads the export's
 * data sources, fetches its export stream, shuts down any running player and makes the new export
 * CurrentExport. A stream that still needs preparing is polled once a second by a timer. A ready
 * stream is written to a temporary JSON clip file and handed to the player on its command line.
 * Each outcome is reported as a StreamingExportStatusMessage through the default Messenger, and
 * where two locks are nested, _currentExportLock is the outer one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Tucson.Properties;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// One instance tracks at most one current export and one player process at a time; the public
    /// properties read and write their fields without taking the locks the other methods use.
    /// </summary>
    public class ExportStreamingManager
    {
        /// <summary>
        /// Stays zero until CursorWaitUntilExportPlayerVisible finds the player window, and
        /// ShutDownExportPlayer kills the process instead of closing the window while it is zero.
        /// </summary>
        IntPtr _exportPlayerHWnd = IntPtr.Zero;
        readonly ISecurityManager _securityManager;

        /// <summary>
        /// Null means no player is tracked; it is cleared by ShutDownExportPlayer or when starting
        /// the process fails.
        /// </summary>
        Process _exportPlayerProcess = null;
        /// <summary>
        /// Polls once a second so that a player which exited on its own is released;
        /// ShutDownExportPlayer stops and disposes it.
        /// </summary>
        System.Timers.Timer _exportPlayerExitedCheckTimer;
        /// <summary>
        /// Non-null only while a stream is being prepared; its identity also lets
        /// CheckExportPreparationStatus ignore ticks from a timer that has already been cleaned up.
        /// </summary>
        System.Timers.Timer _preparingExportTimer;
        readonly object _exportPlayerProcessLock = new object();    // used to protect modification of _exportPlayerProcess
        /// <summary>
        /// Guards _preparingExportTimer.
        /// </summary>
        readonly object _exportPreparationLock = new object();

        readonly object _currentExportLock = new object();          // used to protect modification of _currentExport

        ExportedDataSetModel _currentExport = null;
        private readonly IFileIO _fileIO;
        /// <summary>
        /// Loaded by StreamExport from the export's clips; SaveClipInfoToTempFile queries it and
        /// would throw if it were still null.
        /// </summary>
        private IEnumerable<ISerDataSource> _dataSources;

        #region Current Export
        public ExportedDataSetModel CurrentExport
        {
            get
            {
                return _currentExport;
            }
            set
            {
                _currentExport = value;
            }
        }
        public IEnumerable<ISerDataSource> DataSources
        {
            get { return _dataSources; }
            set { _dataSources = value; }
        }
        #endregion

        public ExportStreamingManager(ISecurityManager securityManager, IFileIO fileIO)
        {
            _securityManager = securityManager;
            _fileIO = fileIO;
        }

        /// <summary>
        /// Runs on a thread-pool thread for each timer tick and blocks on the server for the
        /// current stream state while holding _currentExportLock, so ticks from a slow server queue
        /// up on that lock. Each final outcome (cancelled, ready, unavailable, or no current
        /// export) sends at most one message and stops the timer.
        /// </summary>
        void CheckExportPreparationStatus(object sender, ElapsedEventArgs e)
        {
            bool cleanup = false;
            lock (_currentExportLock)
            {
                // A tick that was queued behind an earlier one whose timer has since been cleaned up does nothing.
                lock (_exportPreparationLock)
                {
                    if (sender != _preparingExportTimer) { return; }
                }
                if (CurrentExport != null)
                {
                    // The stream is fetched afresh on every tick so that status and progress
                    // reflect the server's latest view; .Result blocks this timer thread until it
                    // arrives.
                    SerExportStream exportStream = CurrentExport.Export.GetExportStream().Result;
                    // StreamExport resets CancelPrepare to false when preparation starts, so only
                    // a cancel request made after that lands here.
                    if (CurrentExport.CancelPrepare)
                    {
                        // Log any issues with HaltExportStreamAsync, but otherwise ignore.
                        if (!exportStream.HaltExportStreamAsync().Result) { Log.Debug($"Unable to halt stream preparation for {CurrentExport.Name}"); }
                        Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportCancelled));
                        cleanup = true;
                    }
                    else
                    {
                        // Progress is copied on every tick, including the tick that finds the
                        // stream ready.
                        CurrentExport.PercentPrepareComplete = exportStream.PercentComplete;
                        if (exportStream.Status == ExportStreamStatus.READY)
                        {
                            // Launching while _currentExportLock is held keeps StreamExport from
                            // replacing CurrentExport before the launch result is sent for this
                            // export.
                            StreamExportStatusValues statusValue = LaunchReadyExport(exportStream);
                            Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, statusValue));
                            cleanup = true;
                        }
                        else if (exportStream.Status == ExportStreamStatus.UNAVAILABLE)
                        {
                            // Every UNAVAILABLE reason other than DATA_UNRETRIEVABLE is reported
                            // as temporary storage being full.
                            if (exportStream.StatusReason == ExportStreamStatusReason.DATA_UNRETRIEVABLE)
                            {
                                Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportDataUnretrievable));
                            }
                            else
                            {
                                Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportTempStorageFull));
                            }
                            cleanup = true;
                        }
                    }
                }
                else
                {
                    // There is nothing left to watch, for example after HandlePlayerProcessExit or
                    // the catch in StreamExport cleared CurrentExport, so the timer is just
                    // stopped.
                    cleanup = true;
                }

                if (cleanup) { PreparationStoppedCleanup(); }
            }
        }

        /// <summary>
        /// Stops, disposes and clears the preparation timer, so that queued ticks see a different
        /// sender and return; with no timer it does nothing.
        /// </summary>
        void PreparationStoppedCleanup()
        {
            lock (_exportPreparationLock)
            {
                if (_preparingExportTimer != null)
                {
                    _preparingExportTimer.Stop();
                    _preparingExportTimer.Dispose();
                    _preparingExportTimer = null;
                }
            }
        }

        /// <summary>
        /// Reads CurrentExport, so the caller must have set it before the stream is launched.
        /// </summary>
        StreamExportStatusValues LaunchReadyExport(SerExportStream exportStream)
        {
            string exportClipInfoFilePath = SaveClipInfoToTempFile(CurrentExport.Export, exportStream);
            // The arguments are the quoted export name, the completion time as a Serenity UTC
            // string, the quoted clip file path and the configured system port; a name of Lobby
            // "A" becomes "Lobby \"A\"".
            string args = $"{QuoteArgument(CurrentExport.Name)} {CurrentExport.Completed.ToSerenityUTCString()} \"{exportClipInfoFilePath}\" {Settings.Default.SysPort}";
            return StartExportPlayer(args);
        }

        /// <summary>
        /// Quotes one value for a Windows command line so that the player parses it back as a
        /// single argument; null becomes an empty quoted argument.
        /// </summary>
        static string QuoteArgument(string value)
        {
            if (value == null)
                return "\"\"";
            // Each double quote is escaped with a backslash, and any backslashes directly before
            // it are doubled, so x\"y becomes x\\\"y.
            string escaped = Regex.Replace(value, @"(\\*)""", "$1$1\\\"");
            // Trailing backslashes are doubled because the closing quote follows them: C:\dir\
            // becomes C:\dir\\ and is returned as "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Replaces whatever export is current. Any exception is logged and swallowed after
        /// preparation is stopped and CurrentExport is cleared, so callers learn the outcome only
        /// through the messages sent.
        /// </summary>
        internal async Task StreamExport(StreamExportRequest streamExportRequest)
        {
            try
            {
                // Stop anything already in progress
                PreparationStoppedCleanup();

                // One id is taken per clip; duplicate ids are passed along as they are.
                var dataSourceIds = streamExportRequest.ExportedDataModel.Export.ExportClips.Select(ec => ec.DataSourceId);
                DataSources = await streamExportRequest.ExportedDataModel.SerSystem.GetDataSourcesByIdsAsync(dataSourceIds);
                // Metadata is refreshed one source at a time before the stream is fetched, so the
                // names resolved later in SaveClipInfoToTempFile use current data.
                foreach (var d in DataSources)
                {
                    await d.UpdateResourceMeta();
                }

                SerExportStream exportStream = await streamExportRequest.ExportedDataModel.Export.GetExportStream();
                lock (_currentExportLock)
                {
                    // Incase this call of StreamExport is called again while other code is trying to determine the details of the 
                    // export stream we need to lock before checking the status
                    if (exportStream.Status == ExportStreamStatus.UNAVAILABLE)          // all ExportStreamStatus.UNAVAILABLE responses are assumed to be a FAILED response
                    {
                        Messenger.Default.Send(new StreamingExportStatusMessage(streamExportRequest.ExportedDataModel.Export.Id, StreamExportStatusValues.ExportFailedToLoad));
                        return;
                    }

                    // If the previous player does not exit within ShutDownExportPlayer's wait, the
                    // previous export gets ExportFailedPlayerUnavailable and the new request is
                    // dropped without becoming current.
                    if (!ShutDownExportPlayer())
                    {
                        if (CurrentExport != null)
                        {
                            Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportFailedPlayerUnavailable));
                        }
                        return;
                    }

                    // Send message that the export stream we were preparing to has ended.
                    if (CurrentExport != null)
                    {
                        Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportStreamEnded));
                    }

                    // Set the stream we've requested to that of the Current Exported Data Model. (This assumes the prior steps were successful and are indeed occurring for the new export and not ending an export stream gracefully)
                    CurrentExport = streamExportRequest.ExportedDataModel;
                }

                // If the stream is not prepared, then go into preparing mode, otherwise just launch
                if (exportStream.Status == ExportStreamStatus.PREPARING || exportStream.Status == ExportStreamStatus.NOT_PREPARED)
                {
                    // Awaited outside the lock, so the timer and the exit handler are not blocked
                    // during the server call; CurrentExport is read again under the lock
                    // afterwards.
                    bool prepRequestSuccess = await exportStream.PrepareExportStreamAsync();
                    lock (_currentExportLock)
                    {
                        // if we failed to make the prepare request, then log it, message it and return
                        if (!prepRequestSuccess)
                        {
                            Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportFailedToPrepare));
                            CurrentExport = null;
                            return;
                        }

                        // else, we succeeded 
                        CurrentExport.CancelPrepare = false;
                        Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportPreparing));
                    }

                    // start the timer to check the status of the preparing video export
                    lock (_exportPreparationLock)
                    {
                        // System.Timers.Timer raises Elapsed on thread-pool threads, so ticks can
                        // overlap when a status check takes longer than a second; they then wait
                        // on _currentExportLock.
                        _preparingExportTimer = new System.Timers.Timer(1000);			// 1 second
                        _preparingExportTimer.Elapsed += CheckExportPreparationStatus;
                        _preparingExportTimer.Start();
                    }
                }
                else if (exportStream.Status == ExportStreamStatus.READY)
                {
                    // A stream that is already READY is launched at once without a timer.
                    var launchStatus = LaunchReadyExport(exportStream);
                    lock (_currentExportLock)
                    {
                        Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, launchStatus));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                try
                {
                    PreparationStoppedCleanup(); // we cancelled preparation in the event we failed when things are taking a while
                    // Clearing under the lock means the timer and the exit handler both see that
                    // there is no export.
                    lock (_currentExportLock) { CurrentExport = null; }
                }
                catch { }
            }
        }

        /// <summary>
        /// Builds one ClipMetadata per stream clip and names it after the first data source whose
        /// ID matches the clip's video source, as that source was named at the clip's start time,
        /// or after the export when no source matches. Null audio or video URLs are written as
        /// empty strings. Path.GetTempFileName creates an empty file with a unique name, which is
        /// overwritten with the JSON, and its path is returned for the player's command line.
        /// </summary>
        private string SaveClipInfoToTempFile(ISerExport serExport, SerExportStream exportStream)
        {
            var clipList = new List<ClipMetadata>();

            foreach (var clip in exportStream.ExportStreamClips)
            {
                var matchingORDs = from ds in DataSources
                                   where ds.ID == clip.VideoDataSourceId
                                   select ds;
                var firstORD = matchingORDs.FirstOrDefault();

                string name;
                if (firstORD != null)
                {
                    firstORD.UpdateResourceMeta();
                    name = firstORD.GetNameAtDate(clip.StartTime);
                }
                else
                {
                    name = serExport.Name;
                    Log.Debug($"Export Clip Video Data Source ID {clip.VideoDataSourceId} does not have a matching DataSource.");
                }

                var cm = new ClipMetadata()
                {
                    Name = name,
                    AudioUrl = (clip.AudioUrl != null) ? clip.AudioUrl.ToString() : string.Empty,
                    VideoUrl = (clip.VideoUrl != null) ? clip.VideoUrl.ToString() : string.Empty,
                    RenderPipeline = ToPlayerRenderType(clip.RenderType),
                    StartTime = clip.StartTime,
                    EndTime = clip.EndTime,
                    VideoDataSourceId = clip.VideoDataSourceId,
                    AudioDataSourceId = clip.AudioDataSourceId
                };

                clipList.Add(cm);
            }

            string tempFile = System.IO.Path.GetTempFileName();
            string jsonClipList = JsonClipFileParser.Serialize(clipList);
            _fileIO.WriteAllText(tempFile, jsonClipList);
            return tempFile;
        }

        /// <summary>
        /// The two-, four- and eight-brick types all map to Bricked, MINRES maps to MinRes, and any
        /// value without a case maps to Unknown.
        /// </summary>
        ClipMetadata.RenderType ToPlayerRenderType(Dranetia.Serenity.Enums.RenderType rt)
        {
            var serRT = ClipMetadata.RenderType.Unknown;
            switch (rt)
            {
                case Dranetia.Serenity.Enums.RenderType.MINRES:
                    serRT = ClipMetadata.RenderType.MinRes;
                    break;
                case Dranetia.Serenity.Enums.RenderType.AUDIO:
                    serRT = ClipMetadata.RenderType.VideoOnly;
                    break;
                case Dranetia.Serenity.Enums.RenderType.TWO_BRICK:
                case Dranetia.Serenity.Enums.RenderType.FOUR_BRICK:
                case Dranetia.Serenity.Enums.RenderType.EIGHT_BRICK:
                    serRT = ClipMetadata.RenderType.Bricked;
                    break;
                default:
                    serRT = ClipMetadata.RenderType.Unknown;
                    break;
            }
            return serRT;
        }

        /// <summary>
        /// Returns ExportFailedPlayerUnavailable when the player folder or executable is missing or
        /// the start fails, and ExportFailedPlayerInUse when a tracked player is still running. It
        /// returns ExportLoading once the process has started, even though the player's window may
        /// not be showing yet.
        /// </summary>
        StreamExportStatusValues StartExportPlayer(string args)
        {
            string currDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string workingDir = System.IO.Path.Combine(currDir, ExportConstants.EXPORT_STREAMING_PLAYER_PATH);
            if (!System.IO.Directory.Exists(workingDir))
                return StreamExportStatusValues.ExportFailedPlayerUnavailable;

            // The constant is used as a search pattern; when several files match, the first one
            // returned is used.
            string[] fileNames = System.IO.Directory.GetFiles(workingDir, ExportConstants.EXPORT_STREAMING_PLAYER_EXE);
            if (fileNames.Length == 0)
                return StreamExportStatusValues.ExportFailedPlayerUnavailable;

            // IsExportPlayerRunning also releases a tracked player that has already exited, so a
            // stale process does not block the new start.
            if (IsExportPlayerRunning())
                return StreamExportStatusValues.ExportFailedPlayerInUse;


            string exeName = fileNames[0];
            // Directory.GetFiles returns paths that already include workingDir, which is absolute
            // here, and Path.Combine returns a rooted second argument unchanged, so fullPath
            // equals exeName.
            string fullPath = System.IO.Path.Combine(workingDir, exeName);

            var psi = new ProcessStartInfo(fullPath, args);
            psi.WorkingDirectory = workingDir;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;

            lock (_exportPlayerProcessLock)
            {
                _exportPlayerProcess = new Process();
                // Any earlier player's handle is cleared, and the background wait below fills it
                // in once the new window appears.
                _exportPlayerHWnd = IntPtr.Zero;
                _exportPlayerProcess.StartInfo = psi;
                // The Exited handler fires because EnableRaisingEvents is set; the one-second
                // timer also cleans up after unexpected exits.
                _exportPlayerProcess.EnableRaisingEvents = true;
                _exportPlayerProcess.Exited += HandlePlayerProcessExit;
                Log.Debug($"Starting {fullPath}, with args={args}");
                bool started;
                try
                {
                    started = _exportPlayerProcess.Start();
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                    started = false;
                }
                if (!started)
                {
                    Log.Debug($"Could not start process {fullPath}");
                    _exportPlayerProcess.Exited -= HandlePlayerProcessExit;
                    _exportPlayerProcess.Dispose();
                    _exportPlayerProcess = null;
                    return StreamExportStatusValues.ExportFailedPlayerUnavailable;
                }

                // Not awaited, so this method returns while the wait cursor is shown and the
                // window handle is looked up.
                Task.Run(() => CursorWaitUntilExportPlayerVisible()).RunAsync();

                // start timer to check for unexpected closings of the player
                _exportPlayerExitedCheckTimer = new System.Timers.Timer(1000);			// 1 second
                _exportPlayerExitedCheckTimer.Elapsed += CheckExportPlayerExited;
                _exportPlayerExitedCheckTimer.Start();

                return StreamExportStatusValues.ExportLoading;
            }
        }

        /// <summary>
        /// Shows the wait cursor on the UI dispatcher, then polls every 20 ms for up to 20 seconds
        /// until the player window is found or the process is gone. It stores the handle it found,
        /// which stays zero on timeout, waits another 500 ms, and restores the default cursor in
        /// the finally block even if polling throws.
        /// </summary>
        private async Task CursorWaitUntilExportPlayerVisible()
        {
            try
            {
                CursorHelper.Dispatcher.Dispatch(() =>
                {
                    Cursor wait = Cursors.Wait;
                    Mouse.OverrideCursor = wait;
                    return wait;
                });

                // The token source serves only as a 20-second deadline checked through
                // IsCancellationRequested; no token is passed to the delays.
                var until = new CancellationTokenSource(TimeSpan.FromSeconds(20));
                IntPtr hwnd = IntPtr.Zero;
                // The assignment in the condition is evaluated last, so the window is searched for
                // only while the deadline has not passed and the process is still alive.
                while (!until.IsCancellationRequested &&
                       _exportPlayerProcess != null &&
                       !_exportPlayerProcess.HasExited &&
                       (hwnd = GetExportPlayerHandle()) == IntPtr.Zero)
                {
                    await Task.Delay(20);
                }
                // ShutDownExportPlayer reads this handle to choose between closing the window and
                // killing the process.
                _exportPlayerHWnd = hwnd;

                // Wait a little for window frame to draw
                await Task.Delay(500);
                until = null;
            }
            catch (Exception exc)
            {
                Log.DebugException(exc, $"Threw while {nameof(CursorWaitUntilExportPlayerVisible)}");
            }
            finally
            {
                CursorHelper.Dispatcher.Dispatch(() =>
                {
                    Mouse.OverrideCursor = null;
                    return (Cursor)null;
                });
            }
        }

        private IntPtr GetExportPlayerHandle()
        {
            // Searches top-level windows by title alone, with no class name; zero means no window
            // was found.
            return Win32.FindWindow(null, "VideoXpert Player");
        }

        // This is the callback if the process exits unexpectedly
        void HandlePlayerProcessExit(object sender, EventArgs e)
        {
            // Reached when the player exits on its own; ShutDownExportPlayer unsubscribes before
            // stopping a running player, so a deliberate shutdown does not end the export here.
            lock (_currentExportLock)
            {
                if (CurrentExport != null)
                {
                    Messenger.Default.Send(new StreamingExportStatusMessage(CurrentExport.Export.Id, StreamExportStatusValues.ExportStreamEnded));
                    CurrentExport = null;
                }
            }
        }


        void CheckExportPlayerExited(object sender, ElapsedEventArgs e)
        {
            // The result is ignored; the call matters because it shuts down, and so stops this
            // timer, once the player has exited.
            IsExportPlayerRunning();
        }

        /// <summary>
        /// Calling ShutDownExportPlayer while holding _exportPlayerProcessLock is allowed because
        /// Monitor locks can be re-entered by the same thread.
        /// </summary>
        public bool IsExportPlayerRunning()
        {
            lock (_exportPlayerProcessLock)
            {
                // If we have a player Process, then we assume it is running
                // If it exited, we need to do cleanup thoug (ShutDownExportPlayer)
                if (_exportPlayerProcess != null)
                {
                    if (_exportPlayerProcess.HasExited)
                    {
                        ShutDownExportPlayer();
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when no player is tracked or the player exited within two seconds, and
        /// false otherwise. Either way the Process object is closed and forgotten and the
        /// exit-check timer is stopped.
        /// </summary>
        public bool ShutDownExportPlayer()
        {
            bool success = true;
            lock (_exportPlayerProcessLock)
            {
                try
                {
                    if (_exportPlayerProcess != null)
                    {
                        // if it hasn't exited, shut it down
                        if (!_exportPlayerProcess.HasExited)
                        {
                            // Unsubscribed first so that this deliberate stop does not also send
                            // ExportStreamEnded from the exit handler; StreamExport sends that
                            // message itself.
                            _exportPlayerProcess.Exited -= HandlePlayerProcessExit;
                            // The handle stays zero until CursorWaitUntilExportPlayerVisible finds
                            // the window, including when that search timed out, and in that case
                            // the process is killed instead.
                            if (_exportPlayerHWnd != IntPtr.Zero)
                            {
                                Win32.CloseWindow(new HandleRef(this, _exportPlayerHWnd));
                            }
                            else
                            {
                                _exportPlayerProcess.Kill();
                            }
                            // Waits up to 2000 ms; the HasExited check below then decides the
                            // result.
                            _exportPlayerProcess.WaitForExit(2000);
                        }
                        if (!_exportPlayerProcess.HasExited)
                        {
                            success = false;
                            Log.Debug($"Unable to Shut Down VideoXpert VxPlayer.exe");
                        }
                        else
                        {
                            success = true;
                        }

                        // Close releases the Process object's resources but does not end the
                        // player.
                        _exportPlayerProcess.Close();
                        _exportPlayerProcess = null;
                        _exportPlayerHWnd = IntPtr.Zero;
                        if (_exportPlayerExitedCheckTimer != null)
                        {
                            _exportPlayerExitedCheckTimer.Stop();
                            _exportPlayerExitedCheckTimer.Dispose();
                            _exportPlayerExitedCheckTimer = null;
                        }
                    }

                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
            return success;
        }
    }

    /// <summary>
    /// Carries the export to play into StreamExport.
    /// </summary>
    public class StreamExportRequest
    {
        public StreamExportRequest(ExportedDataSetModel exportedDataModel)
        {
            ExportedDataModel = exportedDataModel;
        }

        #region Export Data Model
        public ExportedDataSetModel ExportedDataModel { get; set; }
        #endregion
    }
}
