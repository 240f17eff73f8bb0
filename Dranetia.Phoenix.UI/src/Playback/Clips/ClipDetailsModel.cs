/*
 * Presents the details of one clip for display: its resolution and framerate come from the first
 * data interface of the underlying clip, and the name of its storage comes from the data source.
 * The storage name is loaded lazily. The first read starts an async lookup and returns nothing
 * yet, and the result is set later on the dispatcher, so the change notification lets bindings
 * pick it up.
 */
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    public class ClipDetailsModel : SeObservableObject
    {
        private readonly IClipModel _clip;
        private readonly ISerDataSource _dataSource;
        private readonly IDispatcher _dispatcher;
        private string _storageName;

        public ClipDetailsModel(IClipModel clip, ISerDataSource dataSource, IDispatcher dispatcher)
        {
            _clip = clip;
            _dataSource = dataSource;
            _dispatcher = dispatcher;
        }

        public ISerDataSource DataSource
        {
            get { return _dataSource; }
        }

        public IClipModel Clip
        {
            get { return _clip; }
        }

        /// <summary>
        /// Uses only the first data interface, and returns null when the clip, its underlying clip
        /// or its interface list is null or empty.
        /// </summary>
        public int? XResolution
        {
            get
            {
                if (Clip != null && Clip.SerClip != null
                    && Clip.SerClip.DataInterfaces != null && Clip.SerClip.DataInterfaces.Any())
                {
                    return Clip.SerClip.DataInterfaces.FirstOrDefault().XResolution;
                }

                return null;
            }
        }

        public int? YResolution
        {
            get
            {
                if (Clip != null && Clip.SerClip != null
                    && Clip.SerClip.DataInterfaces != null && Clip.SerClip.DataInterfaces.Any())
                {
                    return Clip.SerClip.DataInterfaces.FirstOrDefault().YResolution;
                }

                return null;
            }
        }

        /// <summary>
        /// Each read while the name is still null or empty starts a new lookup, so if no matching
        /// storage is found every later read queries again.
        /// </summary>
        public string StorageName
        {
            get
            {
                if (string.IsNullOrEmpty(_storageName))
                {
                    SetStorageNameAsync().RunAsync();
                }
                return _storageName;
            }
            private set
            {
                // Raises the change notification only when the name actually changes, which avoids
                // needless rebinding.
                if (!string.Equals(value, _storageName))
                {
                    _storageName = value;
                    RaisePropertyChanged(() => StorageName);
                }
            }
        }

        /// <summary>
        /// Null when the clip lacks a data interface or that interface reports no framerate.
        /// </summary>
        public string FramerateDisplayString
        {
            get
            {
                if (Clip != null && Clip.SerClip != null
                    && Clip.SerClip.DataInterfaces != null && Clip.SerClip.DataInterfaces.Any())
                {
                    var framerate = Clip.SerClip.DataInterfaces.FirstOrDefault().Framerate;
                    if (framerate.HasValue)
                    {
                        return string.Format(PhoenixStrings.FramerateDisplayStringFormat, framerate.Value);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Null unless both dimensions are known.
        /// </summary>
        public string ClipResolutionDisplayString
        {
            get
            {
                if (XResolution.HasValue && YResolution.HasValue)
                {
                    return string.Format(PhoenixStrings.ClipResolutionDisplayStringFormat,
                        XResolution.Value, YResolution);
                }

                return null;
            }
        }

        /// <summary>
        /// Lists the data source's storages and picks the one whose ID matches the clip's storage
        /// ID. The name is assigned through the dispatcher so the notification goes out on that
        /// thread. Any exception, including one from a clip with no underlying clip, is logged at
        /// debug level and the name stays unset.
        /// </summary>
        private async Task SetStorageNameAsync()
        {
            try
            {
                var datastorages = await _dataSource.GetAllDataStoragesAsync(false);
                var dataStorage = datastorages?.FirstOrDefault(ds => ds.ID == _clip.SerClip.DataStorageID);
                if (!string.IsNullOrEmpty(dataStorage?.Name))
                {
                    _dispatcher.Dispatch(() => StorageName = dataStorage.Name);
                }
            }
            catch (System.Exception ex)
            {
                Log.DebugException(ex);
            }
        }
    }
}
