// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a download reports back, and how it is cancelled.
using System;
using System.Threading;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerDownloadCallbacks : ISerDownloadCallbacks
    {
        public SerDownloadCallbacks(Action<long> progressChanged, Action<bool, string> completed, CancellationTokenSource cancellation)
        {
            ProgressChanged = progressChanged;
            Completed = completed;
            Cancellation = cancellation;
        }

        /// <summary>
        /// Called with the bytes received so far.
        /// </summary>
        public Action<long> ProgressChanged { get; }

        /// <summary>
        /// Called once at the end: whether it was cancelled, and a message for the user.
        /// </summary>
        public Action<bool, string> Completed { get; }

        public CancellationTokenSource Cancellation { get; }
    }
}
