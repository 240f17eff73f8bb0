/*
 * Runs a cell's load and unload functions one at a time through a shared CancellationGate. Each
 * public operation waits for the gate, does its work, and reopens the gate in a finally block so
 * that a failure does not leave it closed. _isLoaded prevents a second load. Reload unloads, runs
 * the caller's step, and loads, and only after that awaits the completion step returned by the
 * unload function.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell
{
	public class CellLoader : IDisposable
	{
		public delegate Task LoadFunc(CancellationToken token);
		public delegate Task<Func<Task>> UnloadFunc(bool unloadAll);

		private static readonly TimeSpan MAX_LOAD_WAIT = TimeSpan.FromSeconds(10);
		private static readonly TimeSpan MAX_UNLOAD_WAIT = TimeSpan.FromSeconds(45);

		private readonly CancellationGate _gate = new CancellationGate(true);
		private readonly CellLoader.LoadFunc _loadFunc;
		private readonly CellLoader.UnloadFunc _unloadFunc;
		private bool _isLoaded;

		public CellLoader(LoadFunc loadFunc, UnloadFunc unloadFunc)
		{
			_loadFunc = loadFunc;
			_unloadFunc = unloadFunc;
		}
		
		public async Task Load()
		{
			var token = await _gate.WaitForGateToOpen(MAX_LOAD_WAIT);

			try
			{
				await LoadInternal(token);
			}
			finally
			{
				_gate.OpenGate();
			}
		}

		public async Task Unload(bool unloadAll)
		{
			await _gate.WaitForGateToOpen(MAX_UNLOAD_WAIT, true);

			try
			{
				// Unload awaits the completion step at once, whereas SeamlessSwap waits until the
				// new load has run.
				var unloadComplete = await UnloadInternal(unloadAll);
				await unloadComplete();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				_gate.OpenGate();
			}
		}

		public async Task Reload(Func<Task> doInBetween, bool unloadAll)
		{
			var token = await _gate.WaitForGateToOpen(MAX_LOAD_WAIT);

			try
			{
				await SeamlessSwap(doInBetween, unloadAll, token);
			}
			finally
			{
				_gate.OpenGate();
			}
		}

		private async Task SeamlessSwap(Func<Task> doInBetween, bool unloadAll, CancellationToken cancellation)
		{
			var unloadComplete = await UnloadInternal(unloadAll);

			try
			{
				await doInBetween();
				await LoadInternal(cancellation);
			}
			finally
			{
				// Sits in finally, so the old content's completion step runs even when doInBetween
				// or the load throws.
				await unloadComplete();
			}
		}

		public void CancelLoad()
		{
			try
			{
				_gate.Cancel();
			}
			catch (ObjectDisposedException)
			{
				// The gate has already been disposed
			}
		}

		public void Dispose()
		{
			CancelLoad();
			_gate.Dispose();
		}

		private async Task LoadInternal(CancellationToken cancellationToken)
		{
			#region Validation

			if (_isLoaded)
			{
				throw new InvalidOperationException("Cannot load a cell that is already loaded.");
			}

			#endregion

			// A cancelled token, for example after CancelLoad, makes the load throw instead of
			// returning silently, and _isLoaded stays false.
			if (cancellationToken.IsCancellationRequested == false)
			{
				await _loadFunc(cancellationToken);
				_isLoaded = true;
			}
			else
			{
				throw new InvalidOperationException("LoadInternal - cancelled");
			}
		}

		private async Task<Func<Task>> UnloadInternal(bool unloadAll)
		{
			try
			{
				return await _unloadFunc(unloadAll);
			}
			finally
			{
				// The cell is marked unloaded even when the unload function throws, so a later
				// Load is not rejected.
				_isLoaded = false;
			}
		}
	}
}
