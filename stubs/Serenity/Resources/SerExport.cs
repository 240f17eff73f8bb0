// Stand-in for the video management server's client SDK (Dranetia.Serenity): an export kept by the in-memory system; it is written at a fixed rate from when it was asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerExport : ISerExport
    {
        private readonly ICollection<SerExport> _store;
        private readonly ICollection<SerExport> _trash;
        private readonly string _password;

        /// <summary>
        /// An export held in store; trashing moves it to trash, restoring moves it back, deleting drops it.
        /// </summary>
        public SerExport(ICollection<SerExport> store, ICollection<SerExport> trash, string password)
        {
            _store = store;
            _trash = trash;
            _password = password;
        }

        /// <summary>
        /// The size (KB) the system writes each second.
        /// </summary>
        public const int WRITE_KB_PER_SECOND = 10 * 1024;

        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string SystemId { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        public string ExportPath { get; set; }
        public ExportStatus Status { get; set; } = ExportStatus.Pending;
        public DateTime Initiated { get; set; }
        public DateTime Completed { get; set; }
        public float PercentComplete { get; set; }
        public int Remaining { get; set; }
        public int Size { get; set; }
        public bool Protected => !string.IsNullOrEmpty(_password);
        public bool CanDelete { get; set; } = true;
        public bool HasDownloadExportPermission { get; set; } = true;
        public bool HasStreamExportPermission { get; set; } = true;
        public IList<ISerExportClip> ExportClips { get; set; } = new List<ISerExportClip>();
        public ISerExportEmbeddedResources EmbeddedResources => null;

        /// <summary>
        /// Whether a stream of the export was asked to be prepared (and not halted since).
        /// </summary>
        internal bool StreamRequested { get; set; }

        /// <summary>
        /// Brings the export to the given time: it is written from when it was asked for, at WRITE_KB_PER_SECOND, so it
        /// is exporting until its size is written, then successful.
        /// </summary>
        internal void Advance(DateTime now)
        {
            if (Status == ExportStatus.Failed)
            {
                return;
            }
            var end = Initiated.AddSeconds((double)Size / WRITE_KB_PER_SECOND);
            if (now < end)
            {
                Status = ExportStatus.Exporting;
                PercentComplete = (float)(Math.Max(0, (now - Initiated).TotalSeconds) * WRITE_KB_PER_SECOND * 100 / Size);
                Remaining = (int)Math.Ceiling((end - now).TotalSeconds);
            }
            else
            {
                Status = ExportStatus.Successful;
                PercentComplete = 100;
                Remaining = 0;
                Completed = end;
            }
        }

        public Task<SerenityResponse> SaveAsync()
        {
            bool held;
            lock (_store)
            {
                held = _store.Contains(this);
            }
            return Task.FromResult(new SerenityResponse(held, held ? null : "Export not found", this));
        }

        public Task<bool> DeleteAsync()
        {
            bool removed;
            lock (_store)
            {
                removed = _store.Remove(this) | _trash.Remove(this);
            }
            return Task.FromResult(removed);
        }

        public Task<HttpStatusCode> TrashExportAsync()
        {
            lock (_store)
            {
                if (!CanDelete || !_store.Remove(this))
                {
                    return Task.FromResult(CanDelete ? HttpStatusCode.NotFound : HttpStatusCode.Forbidden);
                }
                _trash.Add(this);
            }
            return Task.FromResult(HttpStatusCode.NoContent);
        }

        public Task<bool> RestoreExportAsync()
        {
            lock (_store)
            {
                if (!_trash.Remove(this))
                {
                    return Task.FromResult(false);
                }
                _store.Add(this);
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// The password the export was protected with; null for an unprotected one.
        /// </summary>
        public Task<string> GetPassword() => Task.FromResult(Protected ? _password : null);

        /// <summary>
        /// The export's stream as it stands now.
        /// </summary>
        public Task<SerExportStream> GetExportStream()
        {
            Advance(DateTime.UtcNow);
            return Task.FromResult(new SerExportStream(this));
        }

        /// <summary>
        /// The stand-in packs no video: the file downloaded holds the export's clips (JSON); the bytes written are
        /// reported, then the end (cancelled, or the error's message).
        /// </summary>
        public void DownloadExportAsync(string filePath, ISerDownloadCallbacks callbacks)
        {
            Task.Run(() =>
            {
                if (callbacks?.Cancellation?.IsCancellationRequested == true)
                {
                    callbacks.Completed?.Invoke(true, null);
                    return;
                }
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ExportClips));
                try
                {
                    File.WriteAllBytes(filePath, bytes);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
                {
                    callbacks?.Completed?.Invoke(false, e.Message);
                    return;
                }
                callbacks?.ProgressChanged?.Invoke(bytes.Length);
                callbacks?.Completed?.Invoke(false, null);
            });
        }
    }
}
