/*
 * Debounces requests to reload the SerData of export clips. Each incoming message puts a
 * placeholder SerData, marked as loading, on its clip and is queued by clip, so a newer message
 * for the same clip replaces the pending one. A dispatcher timer checks the queue every 500 ms and
 * starts a load, in timestamp order, for each message that has waited at least 500 ms past its
 * Timestamp. A counter tracks loads in flight, and when the last one finishes an
 * ExportClipsSerDataUpdatedMessage is broadcast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Messages;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Exports
{
    public class UpdateExportClipSerDataHelper
    {
        private const double MESSAGE_PROCESS_DELAY_MILLISECONDS = 500;
        private const double PROCESS_MESSAGE_QUEUE_TIMER_INTERVAL_MILLISECONDS = 500;

        private readonly ExportManager _exportManager;
        private readonly Dictionary<ExportClipModel, UpdateExportClipSerDataMessage> _queuedMessages = new Dictionary<ExportClipModel, UpdateExportClipSerDataMessage>();
        /// <summary>
        /// Background priority lets ticks run after pending input and rendering on the UI
        /// dispatcher.
        /// </summary>
        private readonly DispatcherTimer _processQueueTimer = new DispatcherTimer(DispatcherPriority.Background);
        private readonly object _queueLock = new object();
        int _numMessagesBeingProcessed;

        public UpdateExportClipSerDataHelper(ExportManager exportManager)
        {
            _exportManager = exportManager;
            Messenger.Default.Register<UpdateExportClipSerDataMessage>(this, UpdateExportClipSerDataMessageReceived);
            _processQueueTimer.Interval = TimeSpan.FromMilliseconds(PROCESS_MESSAGE_QUEUE_TIMER_INTERVAL_MILLISECONDS);
            // The timer stops on every tick, and ProcessQueue restarts it only while messages
            // remain, so an empty queue costs no ticks.
            _processQueueTimer.Tick += (s, e) =>
            {
                _processQueueTimer.Stop();
                ProcessQueue();
            };
            _processQueueTimer.Stop();
            _numMessagesBeingProcessed = 0;
        }

        /// <summary>
        /// Drops pending messages only. Loads already started still finish and decrement the
        /// counter, and clips whose messages were dropped keep their loading placeholder.
        /// </summary>
        internal void Clear()
        {
            _processQueueTimer.Stop();
            _queuedMessages.Clear();
        }

        private void UpdateExportClipSerDataMessageReceived(UpdateExportClipSerDataMessage msg)
        {
            // Without an ExportSerenityManager, the message is ignored and the clip's SerData is
            // left unchanged.
            if (_exportManager.ExportSerenityManager == null) return;

            lock (_queueLock)
            {
                if (_queuedMessages.ContainsKey(msg.ExportClip))
                {
                    _queuedMessages[msg.ExportClip] = msg;
                }
                else
                {
                    _queuedMessages.Add(msg.ExportClip, msg);
                }

                msg.ExportClip.SerData = new ExportClipSerDataModel(msg.ExportClip)
                {
                    IsLoading = true
                };

                if (!_processQueueTimer.IsEnabled)
                {
                    _processQueueTimer.Start();
                }
            }
        }

        private void ProcessQueue()
        {
            lock (_queueLock)
            {
                // Iterates over a sorted copy so entries can be removed from the dictionary inside
                // the loop. Example: a message stamped T is skipped on a tick at T+400 ms and
                // started on the next tick, at about T+900 ms.
                foreach (var kvp in _queuedMessages.OrderBy(kvp => kvp.Value.Timestamp).ToList())
                {
                    var msg = kvp.Value;
                    if (DateTime.UtcNow >= msg.Timestamp.AddMilliseconds(MESSAGE_PROCESS_DELAY_MILLISECONDS))
                    {
                        try
                        {
                            // Counted before the load is started, so a load that finishes
                            // synchronously decrements after its own increment.
                            _numMessagesBeingProcessed++;
                            ProcessMessage(msg).RunAsync();
                        }
                        finally
                        {
                            // Removed even if starting the load throws, so a failing message is
                            // not retried on every tick.
                            _queuedMessages.Remove(kvp.Key);
                        }
                    }
                }

                if (_queuedMessages.Count > 0)
                {
                    _processQueueTimer.Start();
                }
            }
        }

        private async Task ProcessMessage(UpdateExportClipSerDataMessage msg)
        {
            if (_exportManager.ExportSerenityManager == null) return;
            ExportClipSerDataModel serData = msg.ExportClip.SerData;
            serData.IsLoading = true;
            try
            {
                await _exportManager.ExportSerenityManager.PopulateExportClipSerData(serData, 120);
                // DataSource is copied onto the clip only when the load produced one; otherwise
                // the clip keeps its previous DataSource.
                if (serData.DataSource != null)
                {
                    msg.ExportClip.DataSource = serData.DataSource.SerDataSource;
                }
            }
            finally
            {
                serData.IsLoading = false;
                // The counter is decremented in finally, so a failed load still counts as
                // finished. Reaching zero means no load is in flight.
                _numMessagesBeingProcessed--;
                if (_numMessagesBeingProcessed == 0)
                {
                    Messenger.Default.Send(new ExportClipsSerDataUpdatedMessage());
                }
                else if (_numMessagesBeingProcessed < 0)
                {
                    _numMessagesBeingProcessed = 0;
                    Log.Debug("Internal inconsistency encountered while updating Export clip SerData");
                }
            }
        }
    }
}
