/*
 * Exposes a data source's latest snapshot as a bindable thumbnail and refreshes it on request, but
 * only while the source is live and can take snapshots.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Dranetia.Phoenix.UI.Cell 
{
    /// <summary>
    /// ViewModel for a live video thumbnail for a data source.
    /// </summary>
    public class DataSourceThumbnailViewModel : NotifyPropertyChangedBase
    {
        private readonly ISerDataSource _dataSource;

        public DataSourceThumbnailViewModel(ISerDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        /// <summary>
        /// Read from the source on every get, so bindings see a new image only after the change
        /// notification in LoadThumbnail.
        /// </summary>
        public BitmapSource Thumbnail => _dataSource.LastSnapShot;

        public async Task LoadThumbnail()
        {
            try
            {
                if (_dataSource.Live && _dataSource.CanSnapShot())
                {
                    await _dataSource.SnapShot(150);
                    // Raised only after the awaited snapshot completes; if the guard fails or the
                    // snapshot throws, no notification is sent.
                    NotifyPropertyChanged(nameof(Thumbnail));
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so callers awaiting this method never get an
                // exception from it.
                Log.WarnException("Could not retrieve snapshot.", e);
            }
        }
    }
}
