// Stand-in for the video engine's export (transcoding) decoder: a plain replacement that lets the client's code run.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for the export (transcoding) decoder of the video engine: it writes the input file's bytes to the
    /// output file unchanged, then reports the end of the stream (or the error).
    /// </summary>
    public class ExportDecoder : IExportTo
    {
        private const int MAX_DELIVERY_ATTEMPTS = 40;

        private static int _lastHandle;

        private readonly ConcurrentDictionary<uint, CancellationTokenSource> _exports = new ConcurrentDictionary<uint, CancellationTokenSource>();

        public ExportDecoder(ITimestampProvider timestampProvider)
        {
            TimestampProvider = timestampProvider;
        }

        public ITimestampProvider TimestampProvider { get; }

        public uint Add(string inputUri, string outputPath, IReceiveExportMessages receiver)
        {
            uint handle = (uint)Interlocked.Increment(ref _lastHandle);
            var cts = new CancellationTokenSource();
            _exports[handle] = cts;
            Task.Run(() => Export(new Uri(inputUri).LocalPath, outputPath, receiver, cts.Token));
            return handle;
        }

        public void Delete(uint handle)
        {
            if (_exports.TryRemove(handle, out CancellationTokenSource cts))
            {
                cts.Cancel();
            }
        }

        private static async Task Export(string inputPath, string outputPath, IReceiveExportMessages receiver, CancellationToken token)
        {
            string error = null;
            try
            {
                using (var input = new FileStream(inputPath, FileMode.Open, FileAccess.Read))
                using (var output = new FileStream(outputPath, FileMode.Create, FileAccess.Write))
                {
                    await input.CopyToAsync(output, 81920, token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            // The receiver learns its handle only when Add has returned, so a report it is not ready for is made
            // again a little later.
            for (int attempt = 0; attempt < MAX_DELIVERY_ATTEMPTS && !token.IsCancellationRequested; attempt++)
            {
                try
                {
                    if (error == null)
                    {
                        receiver.OnEndOfStream();
                    }
                    else
                    {
                        receiver.OnError(error);
                    }
                    return;
                }
                catch (InvalidOperationException)
                {
                    await Task.Delay(50).ConfigureAwait(false);
                }
            }
            Log.Warn("Export result could not be delivered: " + outputPath);
        }
    }
}
