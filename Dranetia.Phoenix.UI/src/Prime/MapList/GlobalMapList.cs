/*
 * Keeps an observable list of map drawing models loaded from the repository and reloads it on
 * demand. Refresh waits up to 250 ms to pass an async gate, clears the list, and adds one model
 * per drawing along with its camera count. It then reopens the gate and raises Refreshed, and the
 * first load to finish resolves InitialLoadTask with true or false.
 */
#nullable enable
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Prime.MapList
{
    public class GlobalMapList : NotifyPropertyChangedBase, IGlobalMapList, IDisposable
    {
        private static readonly TimeSpan TIMEOUT = TimeSpan.FromMilliseconds(250);

        private readonly ISerRepository _repo;
        private readonly IFileIO _fileIo;

        private readonly AsyncGate _gate = new AsyncGate(true);
        /// <summary>
        /// Resolved by whichever Refresh finishes first: true after a full load, false after a
        /// logged exception; TrySetResult makes later results no-ops.
        /// </summary>
        private readonly TaskCompletionSource<bool> _initialLoadCompletion = new TaskCompletionSource<bool>();


        public GlobalMapList(ISerRepository repo, IFileIO fileIo)
        {
            _repo = repo;
            _fileIo = fileIo;
            Maps = new SynchronizedObservableCollection<MapDrawingModel>();

            // The first load starts here without being awaited; callers that need the data await
            // InitialLoadTask.
            Refresh().RunAsync();
        }

        public ObservableCollection<MapDrawingModel> Maps { get; }
        public Task<bool> InitialLoadTask => _initialLoadCompletion.Task;

        public async Task Refresh()
        {
            try
            {
                await _gate.WaitForGateToOpen(TIMEOUT);

                // Clearing before the fetch leaves the list empty while loading, and only partly
                // filled if a later step throws.
                Maps.Clear();
                IEnumerable<ISerDrawing> drawings = await _repo.Drawings.GetDrawingsAsync();
                foreach (ISerDrawing drawing in drawings)
                {
                    Maps.Add(drawing.ToMapDrawingModel(_fileIo, await drawing.GetCountOfCameras()));
                }

                _initialLoadCompletion.TrySetResult(true);
            }
            catch (TimeoutException)
            {
                Log.Debug("Timed out while waiting for turn to refresh");
                // A timed-out call returns without reopening the gate or raising Refreshed.
                return;
            }
            catch (Exception e)
            {
                Log.Error("Error while loading drawings", e);
                _initialLoadCompletion.TrySetResult(false);
            }
            _gate.OpenGate();
            OnRefreshed();
        }

        public event EventHandler? Refreshed;

        protected virtual void OnRefreshed()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            _gate.Dispose();
        }
    }
}
