/*
 * Builds a support archive from local log folders, decoder logs and an optional server log, then
 * opens a MAPI mail dialog with the archive attached. GetDefaultSupportLogsFileName must run
 * first, because its SetFolderNames call fills the timestamped working paths. ZipAllLogFiles,
 * GetSystemLogs and ClearServerLogs use those paths and fail on null until then. RequestSystemLogs
 * asks the server to create a log, and GetSystemLogs downloads that log into a
 * "ServerLogs-<stamp>\Logs" folder. ZipAllLogFiles then finds that folder along with every other
 * Logs folder. It zips the copies as logs.zip next to the decoder logs, zips that folder to the
 * chosen path, and deletes all working folders afterwards.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Castle.Core.Internal;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Mail;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using System.Threading.Tasks;
using System.Threading;

namespace Dranetia.Phoenix.UI.Util
{
    public class LogToSupportHelper
    {
        /// <summary>
        /// Root that is searched for Logs folders and that holds every temporary folder this class
        /// creates.
        /// </summary>
        public static readonly string CommonAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranetia");
        private string _currentDateTime;
        private string _localTempZippedDestinationFolder;
        private string _localLogsZipFilePath;
        private string _tempLocalLogFiles;
        private string _serverLogFiles;
        private static readonly string EmailRecipient = "support@vendor.example";
        private static readonly string EmailSubject = "Dranetia VideoXpert OpsCenter Logs";
        private readonly IDecoderLogsForSupport _decoderLogsForSupport;

        public LogToSupportHelper(IDecoderLogsForSupport decoderLogsForSupport)
        {
            _decoderLogsForSupport = decoderLogsForSupport;
        }

        /// <summary>
        /// Each call takes a new stamp and rebuilds every working path. The stamp uses the 14-digit
        /// format yyyyMMddHHmmss, so calls within the same second get the same names.
        /// </summary>
        public string GetDefaultSupportLogsFileName()
        {
            SetFolderNames();
            return "SupportLogs-" + _currentDateTime + ".zip";
        }

        /// <summary>
        /// An exception while zipping is only logged, so the checks and the mail dialog below still
        /// run afterwards.
        /// </summary>
        public async Task ZipAndMailLogs(string appInfo, string zippedSupportFileNamePath, CancellationToken cancelToken)
        {
            try
            {
                await ZipAllLogFiles(zippedSupportFileNamePath, cancelToken);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            if (zippedSupportFileNamePath.IsNullOrEmpty())
            {
                return;
            }

            if (cancelToken.IsCancellationRequested)
            {
                return;
            }

            var mail = new MapiMailMessage(EmailSubject, appInfo);
            mail.Recipients.Add(EmailRecipient);
            mail.Files.Add(zippedSupportFileNamePath);
            mail.ShowDialog(false);
        }

        /// <summary>
        /// Runs on the thread pool. Cancellation is checked between stages, and an early return
        /// leaves no archive at the chosen path. The finally block still removes the working
        /// folders.
        /// </summary>
        public Task ZipAllLogFiles(string zippedSupportFileNamePath, CancellationToken cancelToken)
        {
            return Task.Run(async () =>
            {
                try
                {
                    // Clears any leftover copy with this stamp first, because File.Copy in
                    // CopyFolder does not overwrite and would throw on an existing file.
                    ClearFolder(_tempLocalLogFiles);
                    foreach (var subFolder in SafeFileEnumerator.EnumerateDirectories(CommonAppDataFolder, "Logs", SearchOption.AllDirectories))
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            return;
                        }
                        // Each "Logs" folder is copied under a folder named after its parent, e.g.
                        // ...\Dranetia\Client\Logs goes to TempLocalLogs-<stamp>\Client.
                        var parts = subFolder.Split('\\');
                        // Takes the second-to-last path segment, which is the parent of this Logs
                        // folder. The downloaded server log therefore lands under a container
                        // named "ServerLogs-<stamp>".
                        var container = parts[parts.Length - 2];
                        var destinationFolder = _tempLocalLogFiles + @"\" + container;
                        CopyFolder(subFolder, destinationFolder);
                    }

                    ClearFolder(_localTempZippedDestinationFolder);
                    Directory.CreateDirectory(_localTempZippedDestinationFolder);

                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Decoder logs are written into the folder that becomes the final archive, so
                    // they sit beside logs.zip.
                    await _decoderLogsForSupport.GetLogsFromDecoders(_localTempZippedDestinationFolder);
                    // ZipFile.CreateFromDirectory throws if the target file exists. Clearing
                    // _localTempZippedDestinationFolder above makes sure logs.zip is absent.
                    ZipFile.CreateFromDirectory(_tempLocalLogFiles, _localLogsZipFilePath);

                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Creates the parent folder of the chosen output path, in case it does not
                    // exist yet.
                    Directory.CreateDirectory(Path.GetDirectoryName(zippedSupportFileNamePath));

                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    ZipFile.CreateFromDirectory(_localTempZippedDestinationFolder, zippedSupportFileNamePath);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Always removes the three working trees. This includes the whole
                    // ServerLogs-<stamp> folder, so a downloaded server log is used by one zip run
                    // only.
                    ClearFolder(_localTempZippedDestinationFolder);
                    ClearFolder(_tempLocalLogFiles);
                    ClearFolder(Directory.GetParent(_serverLogFiles).FullName);
                }
            });
        }

        /// <summary>
        /// Deletes the folder recursively and does nothing if it does not exist.
        /// </summary>
        private void ClearFolder(string folderName)
        {
            if (!Directory.Exists(folderName))
            {
                return;
            }
            Directory.Delete(folderName, true);
        }

        /// <summary>
        /// Copies files and subfolders recursively. Existing destination files are not overwritten,
        /// so File.Copy throws on a name clash.
        /// </summary>
        private void CopyFolder(string sourceFolder, string destinationFolder)
        {
            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }

            var files = Directory.GetFiles(sourceFolder);
            foreach (var file in files)
            {
                var name = Path.GetFileName(file);
                var dest = Path.Combine(destinationFolder, name);
                File.Copy(file, dest);
            }

            var folders = Directory.GetDirectories(sourceFolder);
            foreach (var folder in folders)
            {
                var name = Path.GetFileName(folder);
                var dest = Path.Combine(destinationFolder, name);
                CopyFolder(folder, dest);
            }
        }

        private void SetFolderNames()
        {
            _currentDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            _localTempZippedDestinationFolder = Path.Combine(CommonAppDataFolder, "TempZippedLogs-" + _currentDateTime);
            // The second argument is already rooted, so Path.Combine drops CommonAppDataFolder.
            // The result is "logs.zip" inside the TempZippedLogs folder.
            _localLogsZipFilePath = Path.Combine(CommonAppDataFolder, _localTempZippedDestinationFolder, "logs.zip");
            _tempLocalLogFiles = Path.Combine(CommonAppDataFolder, "TempLocalLogs-" + _currentDateTime);
            // The trailing "Logs" segment matches the search pattern in ZipAllLogFiles, which is
            // how a downloaded server log gets into the archive.
            _serverLogFiles = Path.Combine(CommonAppDataFolder, "ServerLogs-" + _currentDateTime, "Logs");
        }

        public void ClearServerLogs()
        {
            ClearFolder(Directory.GetParent(_serverLogFiles).FullName);
        }

        /// <summary>
        /// Returns the downloaded file path, or null when cancelled, with no device link, with no
        /// device, when GetLogData reports false, or on any exception. The device is fetched only
        /// to check that it exists.
        /// </summary>
        public async Task<string> GetSystemLogs(ISerSystem system, ISerLog serLog, CancellationToken cancelToken)
        {
            string zipFileName = null;

            try
            {
                if (cancelToken.IsCancellationRequested)
                {
                    return zipFileName;
                }

                if (!Directory.Exists(_serverLogFiles))
                {
                    Directory.CreateDirectory(_serverLogFiles);
                }

                if (system.HasDeviceLink)
                {
                    var device = await system.GetSystemDeviceAsync();
                    if (device != null)
                    {
                        // The mixed "/" separator works because Windows file APIs accept both
                        // slash forms.
                        var logFileName = _serverLogFiles + "/Server-" + serLog.Id + "-Log.zip";

                        if (cancelToken.IsCancellationRequested)
                        {
                            return zipFileName;
                        }

                        if (await serLog.GetLogData(logFileName, null))
                        {
                            zipFileName = logFileName;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            return zipFileName;
        }

        /// <summary>
        /// Returns the log entry created by the request, or null when there is no device, no log
        /// collection, no matching entry, or an exception.
        /// </summary>
        public async Task<ISerLog> RequestSystemLogs(ISerSystem system)
        {
            try
            {
                if (system.HasDeviceLink)
                {
                    var device = await system.GetSystemDeviceAsync();
                    if (device != null)
                    {
                        var logs = await device.GetSerLogs();
                        if (logs != null)
                        {
                            var request = await logs.RequestAddLogAsync();
                            // When the request returns nothing, the new entry is found by time.
                            // Take the newest Initiated value from the list fetched before the
                            // request, refetch, and pick the first entry initiated later. Example:
                            // existing entries up to 10:00 and a new one at 10:05 gives the 10:05
                            // entry. An empty list starts from DateTime.MinValue, so any entry
                            // matches.
                            if (request == null)
                            {
                                var newest = DateTime.MinValue;
                                if (!logs.Logs.IsNullOrEmpty())
                                {
                                    newest = logs.Logs.Max(x => x.Initiated);
                                }

                                logs = await device.GetSerLogs();
                                request = logs.Logs.Where(x => x.Initiated > newest).FirstOrDefault();
                            }
                            return request;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            return null;
        }
    }
}
