using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    /// <summary>
    /// Listens for data interface refresh messages for this tile's camera until disposed. Dispose
    /// must be called or the messenger keeps this registration.
    /// </summary>
    public class CellRefreshHelper : IDisposable
    {
        private readonly VideoCellViewModelBase _videoCell;
        private readonly IMessenger _messenger;
        private readonly ILogger _logger;
        private readonly IDispatcher _dispatcher;

        public CellRefreshHelper(VideoCellViewModelBase videoCell, IMessenger messenger, ILogger logger, IDispatcher dispatcher)
        {
            _videoCell = videoCell;
            _messenger = messenger;
            _logger = logger;
            _dispatcher = dispatcher;

            _messenger.Register<DataInterfaceRefreshMessage>(this, DataInterfaceRefreshMessageReceived);
        }

        /// <summary>
        /// <para>Called when the Environment page saves updates or an alert refreshes its data interface list for app environment </para>
        /// <para>(Please see Video2ViewModel class.)  </para>
        /// <para> __________________________________________________ </para>
        /// <para>• Check the the cell is loaded,</para>
        /// <para>• check that the cell's data source is included in the list of DataSourceIDs,</para>
        /// <para>• extract previous data interfaces list</para>
        /// <para>• refresh the data interface through serenity</para>
        /// <para>• extract the data interfaces list again and check if there was any change in the endpoints</para>
        /// <para>• if endpoint is changed then call  ReloadCellContentAsync</para>
        /// <para>• else reset the video player (Tucson)</para>
        /// </summary>
        private async void DataInterfaceRefreshMessageReceived(DataInterfaceRefreshMessage message)
        {
            // The async void handler never throws out of the try block, because exceptions are
            // logged there.
            if (!_videoCell.IsLoaded)
            {
                return;
            }
            ISerDataSource dataSource = _videoCell.DataSource;

            // A tile with no camera passes a null ID, which is only acted on if the list contains
            // null.
            if (!message.DataSourceIDs.Contains(dataSource?.ID))
            {
                return;
            }

            try
            {
                var previousEndPoints = ExtractAndSortEndPoints(dataSource);

                await dataSource.RefreshDataInterfaces();

                var newEndPoints = ExtractAndSortEndPoints(dataSource);

                // The tile may have unloaded while the refresh was awaited, so it is checked
                // again.
                if (!_videoCell.IsLoaded)
                {
                    return;
                }

                if (AreEndPointsDifferent(previousEndPoints, newEndPoints))
                {
                    _logger.Info($"DataInterface end points changed. Reloading cell for {_videoCell.TucsonController.Id}.");
                    _logger.Info("Previous end points were " + string.Join(",", previousEndPoints));
                    _logger.Info("New end points are " + string.Join(",", newEndPoints));

                    // The reload runs through the dispatcher, since this handler resumes after an
                    // await.
                    _ = await _dispatcher.InvokeAsync(() => _videoCell.ReloadCellContentAsync(unloadAll: false));
                }
                else
                {
                    _logger.Info($"DataInterface end points have not changed. Resetting video for {_videoCell.TucsonController.Id}.");
                    await _videoCell.TucsonController.Reset();
                }
            }
            catch (Exception ex)
            {
                _logger.Exception(ex);
            }
        }

        /// <summary>
        /// Lists of different length differ. Equal-length lists are compared case-insensitively as
        /// one joined string, for example ["ab","c"] equals ["A","BC"].
        /// </summary>
        private static bool AreEndPointsDifferent(IReadOnlyList<string> previousEndPoints, IReadOnlyList<string> newEndPoints)
        {
            if (previousEndPoints.Count != newEndPoints.Count)
            {
                return true;
            }

            string previous = string.Join(string.Empty, previousEndPoints);
            string newEndPoint = string.Join(string.Empty, newEndPoints);
            return !previous.Equals(newEndPoint, StringComparison.InvariantCultureIgnoreCase);
        }

        private static List<string> ExtractAndSortEndPoints(ISerDataSource dataSource)
        {
            // Sorted so that the order of the interfaces does not count as a change.
            return dataSource.DataInterfaces.Select(p => p.EndPoint).OrderBy(s => s).ToList();
        }

        public void Dispose()
        {
            _messenger.Unregister(this);
        }
    }
}
