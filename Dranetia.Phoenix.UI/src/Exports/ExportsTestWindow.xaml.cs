/*
 * A standalone window that fills the export view model with five sample clips and round-trips the
 * playlist through JSON. Once loaded, it gives each clip placeholder SerData and fetches sample
 * thumbnails over HTTP on background tasks. Results are applied back on the window's dispatcher.
 * Closing the window shuts down the whole application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.PerMonitorDpi;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Core.Constants;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Interaction logic for ExportsTestWindow.xaml
    /// </summary>
    public partial class ExportsTestWindow : Window
    {
        public ExportsTestWindow()
        {
            new PerMonitorDpiBehavior(this);
            InitializeComponent();

            Closed += (s, e) =>
                {
                    Application.Current.Shutdown();
                };

            // The ExportViewModel property reads this DataContext back. Every later
            // ExportViewModel access depends on this assignment coming first.
            exportPlaylistView.DataContext = ViewModelLocator.LocateViewModel<ExportViewModel>();

            ExportViewModel.NewPlaylist();
            ExportViewModel.ExportPlaylist.Clips.Add(NewExportClipModel("Battery Alexander / 1966",  "2014-02-25 09:03:55 PM", "2014-02-25 09:22:06 PM", CameraType.FIXED));
            ExportViewModel.ExportPlaylist.Clips.Add(NewExportClipModel("Marguerite Vandelour / T02", "2014-02-25 09:03:55 PM", "2014-02-25 09:14:16 PM", CameraType.PTZ));
            ExportViewModel.ExportPlaylist.Clips.Add(NewExportClipModel("Schmorg / 345",            "2014-02-25 09:03:55 PM", "2014-02-25 10:33:10 PM", CameraType.FIXED));
            ExportViewModel.ExportPlaylist.Clips.Add(NewExportClipModel("Schmorg / 346",            "2014-02-25 09:03:55 PM", "2014-02-25 10:33:10 PM", CameraType.FIXED));
            ExportViewModel.ExportPlaylist.Clips.Add(NewExportClipModel("Schmorg / 347",            "2014-02-25 09:03:55 PM", "2014-02-25 10:33:10 PM", CameraType.FIXED));
            ExportViewModel.CanExportPlaylist = true;

            // Thumbnails load only after Loaded. By then the playlist has been replaced below, so
            // SerData attaches to the deserialized clips.
            Loaded += ExportsTestWindow_Loaded;

            // After this round-trip, ExportPlaylist holds new clip instances, not the ones added
            // above.
            string serializedPlaylist = SerializationHelper.SerializeObjectUsingJsonConvert(ExportViewModel.ExportPlaylist);
            ExportViewModel.ExportPlaylist = SerializationHelper.DeserializeObjectUsingJsonConvert<ExportPlaylistModel>(serializedPlaylist);
        }

        /// <summary>
        /// DateTime.Parse uses the current culture, and SpecifyKind only labels the result UTC
        /// without converting. "2014-02-25 09:03:55 PM" becomes 21:03:55 UTC. Every sample clip
        /// shares one DataSourceID.
        /// </summary>
        private ExportClipModel NewExportClipModel(
            string name, 
            string start,
            string end, 
            CameraType cameraType)
        {
            return new ExportClipModel
                {
                    Name = name,
                    SavedStart = DateTime.SpecifyKind(DateTime.Parse(start), DateTimeKind.Utc),
                    SavedEnd = DateTime.SpecifyKind(DateTime.Parse(end), DateTimeKind.Utc),
                    CameraType = cameraType,
                    DataSourceID = "DataSourceID_123456789",
                    IsSelectedInTimeline = false
                };
        }

        private void ExportsTestWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadThumbnails();
        }

        private void DownloadThumbnails()
        {
            var bookmarkManager =
                CommonViewModelLocator.Resolve<Playback.Managers.IBookmarkManager>();
            var clipManager =
                CommonViewModelLocator.Resolve<Playback.Managers.IClipManager>();
            var dispatcher =
                CommonViewModelLocator.Resolve<Common.Threading.IDispatcher>();

            // imageNum indexes the clips in order. Index 0 downloads normally. Index 1 loses its
            // clips and recording availability, then still downloads. Index 2 gets no thumbnail
            // and no download. Index 3 downloads, and index 4 repeats index 1's pattern.
            var imageNum = 0;
            foreach (var clip in ExportViewModel.ExportPlaylist.Clips)
            {
                clip.SerData = new ExportClipSerDataModel(clip);
                clip.SerData.IsLoading = true;
                // A placeholder data source and a one-element clip list, so the clip looks as if
                // it has recordings.
                clip.SerData.DataSource = new Cell.Models.DataSourceViewModel(null, bookmarkManager, clipManager, dispatcher);
                clip.SerData.Clips = new System.Collections.ObjectModel.ReadOnlyCollection<Cell.Models.VideoClipModel>(new List<Cell.Models.VideoClipModel>()
                {
                    new Cell.Models.VideoClipModel(null, null)
                });

                if (imageNum%3 == 1)
                {
                    clip.SerData.Clips = null;
                    clip.SerData.IsRecordingAvailable = false;
                }

                // The copy gives each lambda its own value. The increment makes the check below
                // see the post-increment count, so only index 2 hits it.
                var tempImageNum = imageNum++;

                if (imageNum == 3)
                {
                    clip.SerData.IsLoading = false;
                    clip.SerData.Thumbnail = null;
                    continue;
                }
                // StartNew with an async delegate yields a nested task. Unwrap makes the
                // continuation wait for the download itself, not just its start.
                var task = System.Threading.Tasks.Task.Factory.StartNew(() => DownloadThumbnail(tempImageNum));
                task.Unwrap().ContinueWith(t =>
                {
                    // The continuation runs off the UI thread, so clip state is updated through
                    // the window's Dispatcher at Render priority. A failed download arrives as a
                    // null result and only clears the loading flag.
                    Dranetia.Phoenix.Common.Instrumentation.Dispatcher.DispatcherWrapper.InvokeAsync(() =>
                    {
                        clip.SerData.IsLoading = false;
                        if (t.Result != null)
                            clip.SerData.Thumbnail = ToImage(t.Result);
                    }, this.Dispatcher, System.Windows.Threading.DispatcherPriority.Render);
                });
            }
        }

        private async Task<byte[]> DownloadThumbnail(int imageNum)
        {
            return await DownloadFromInternet(imageNum);
        }

        private async Task<byte[]> DownloadFromInternet(int imageNum)
        {
            string url;
            // Three sample images rotate by index modulo 3, so index 3 reuses the first image.
            switch (imageNum % 3)
            {
                case 0:
                    url = "http://i.ytimg.com/vi/yoKE_F1StIo/hqdefault.jpg";
                    break;
                case 1:
                    url = "http://beverlypress.com/wp-content/uploads/2010/09/Burgs3.gif";
                    break;
                default:
                    url = "http://i.ytimg.com/vi/vgKzq58UMNM/0.jpg";
                    break;
            }

            using (var webClient = new WebClient())
            {
                try
                {
                    var bytes = await webClient.DownloadDataTaskAsync(new Uri(url));
                    if (bytes != null)
                        return bytes;
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }

                // Reached when the download throws or yields no bytes. The WebClient is disposed
                // after the await finishes.
                return null;
            }
        }

        /// <summary>
        /// Null if the DataContext is not an ExportViewModel.
        /// </summary>
        private ExportViewModel ExportViewModel
        {
            get { return exportPlaylistView.DataContext as ExportViewModel; }
        }

        private System.Windows.Media.Imaging.BitmapImage ToImage(byte[] bytes)
        {
            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole stream during EndInit. The image does not need the
            // MemoryStream afterwards.
            image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(bytes);
            image.EndInit();
            return image;
        }
    }
}
