using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel
{
    /// <summary>
    /// Loads the thumbnails shown over the scrubber through its view model, keeping those of the current data source.
    /// </summary>
    public class GetThumbnailsHelper : ScrubberViewModelHelper
    {
        private readonly IDispatcher _dispatcher;
        private readonly ConcurrentDictionary<DateTime, BitmapSource> _cache = new ConcurrentDictionary<DateTime, BitmapSource>();

        public GetThumbnailsHelper(PlaybackScrubberBaseViewModel viewModel, IDispatcher dispatcher)
            : base(viewModel)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// The thumbnail at the time, or null where no clip has one.
        /// </summary>
        public async Task<BitmapSource> LoadThumbnailAsync(DateTime timestamp, int width)
        {
            if (_cache.TryGetValue(timestamp, out var cached))
            {
                return cached;
            }
            if (!ViewModel.IsThumbnailAvailable(timestamp))
            {
                return null;
            }
            var request = new LoadThumbnailRequest(timestamp, width);
            await ViewModel.ExecuteThumbnailRequest(request);
            if (request.ThumbnailRetrieved != null)
            {
                _cache[timestamp] = request.ThumbnailRetrieved;
            }
            return request.ThumbnailRetrieved;
        }

        /// <summary>
        /// Thumbnails of the previous data source no longer apply.
        /// </summary>
        public void DataSourceModelChanged()
        {
            _cache.Clear();
        }
    }
}
