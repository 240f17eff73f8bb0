/*
 * While a user is logged in, periodically deletes old snapshot files from a "Snapshot" folder
 * under the temp path. A login message starts a repeating five-minute timer and a logoff message
 * stops it. Each tick keeps the newest file by last write time. It deletes each other file whose
 * last access is older than one interval.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;

using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;

namespace Dranetia.Phoenix.UI.Util
{
    public class SnapshotDisposer : ISnapshotDisposer
    {
        private Timer _timer;
        /// <summary>
        /// Serves both as the timer period and as the minimum idle age before a file is deleted.
        /// </summary>
        private static readonly TimeSpan INTERVAL = new TimeSpan(0, 5, 0);
        private static readonly string snapShotDirPath = Path.Combine(Path.GetTempPath(), "Snapshot");

        public SnapshotDisposer()
        {
            Messenger.Default.Register<UserLoginMessage>(this, LoginMessageReceived);
            Messenger.Default.Register<UserLogoffMessage>(this, LogoffMessageReceived);
        }

        private void LoginMessageReceived(UserLoginMessage msg)
        {
            Initialize();
        }

        private void LogoffMessageReceived(UserLogoffMessage msg)
        {
            StopTimer();
        }

        /// <summary>
        /// Creates a new auto-resetting timer on each call. Its Elapsed handler runs on a
        /// thread-pool thread.
        /// </summary>
        public void Initialize()
        {
            _timer = new Timer
            {
                AutoReset = true,
                Interval = INTERVAL.TotalMilliseconds
            };
            _timer.Elapsed += DeleteSnapshots;
            _timer.Start();
        }

        /// <summary>
        /// Does nothing when no timer exists. Otherwise it stops the timer before dropping the
        /// reference, so no further ticks fire.
        /// </summary>
        public void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
        }

        public void DeleteSnapshots(object sender, ElapsedEventArgs e)
        {
            List<FileInfo> files = null;

            try
            {
                // Skip(1) always spares the most recently written file. A missing folder throws,
                // and the exception is logged before the method returns.
                files = new DirectoryInfo(snapShotDirPath).GetFiles().OrderByDescending(f => f.LastWriteTime).Skip(1).ToList();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                return;
            }

            foreach (var fileInfo in files)
            {
                // With the five-minute interval, a file last accessed six minutes ago is deleted,
                // and one accessed four minutes ago is kept until a later tick.
                if (fileInfo.LastAccessTime < DateTime.Now.Subtract(INTERVAL))
                {
                    try
                    {
                        fileInfo.Delete();
                    }
                    catch (IOException ex)
                    {
                        // Only IOException is caught per file, so a locked file is skipped and the
                        // loop goes on.
                        Log.DebugException(ex);
                    }
                }
            }
        }
    }
}
