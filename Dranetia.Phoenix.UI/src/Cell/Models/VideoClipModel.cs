using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// Model to allow managation of a particular video clip independently inside a cell.
    /// </summary>
    public class VideoClipModel : ClipModelBase, IVideoClipModel
    {
        private ObservableCollection<ThumbnailModel> _thumbnails = new ObservableCollection<ThumbnailModel>();

        /// <summary>
        /// Creates a new video clip model instance
        /// </summary>
        /// <param name="serClip">NewGeneration comabatable clip object</param>
        /// <param name="serDataSource">The NewGeneration compatable data source</param>
        public VideoClipModel(ISerClip serClip, ISerDataSource serDataSource) : base(serClip, serDataSource)
        {
            // Computed once at construction, so the resolution does not follow later changes to
            // the source clip's data interfaces.
            Resolution = GetResolution();
        }

        /// <summary>
        /// Video resolution
        /// </summary>
        public Size Resolution { get; }

        /// <summary>
        /// Preview Thumbnails.
        /// May contain nulls if unable to retrieve thumbnail in the time constraints.
        /// </summary>
        public ObservableCollection<ThumbnailModel> Thumbnails
        {
            get => _thumbnails;
            private set
            {
                // Only a new collection instance raises a notification; changes inside the
                // collection notify through the collection itself.
                if (!ReferenceEquals(_thumbnails, value))
                {
                    _thumbnails = value;
                    RaisePropertyChanged(() => Thumbnails);
                }
            }
        }

        /// <summary>
        /// Gets resolution from first ISerDataInterface on SerClip
        /// </summary>
        /// <returns></returns>
        private Size GetResolution()
        {
            // Stays Size.Empty when there is no clip or no data interface; missing X or Y
            // resolution become 0.
            Size resolution = Size.Empty;

            if (SerClip?.DataInterfaces?.Any() == true)
            {
                // Only the first data interface is read; any others are ignored.
                var di = SerClip.DataInterfaces.First();

                resolution = new Size(di.XResolution.GetValueOrDefault(), di.YResolution.GetValueOrDefault());
            }
            return resolution;
        }
    }
}
