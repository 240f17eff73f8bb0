using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// Clip model for video events from Pixel Search
    /// </summary>
    public class PixelSearchClipModel : VideoClipModel
    {
        /// <summary>
        /// Creates a new clip model
        /// </summary>
        public PixelSearchClipModel(ISerClip serClip, ISerDataSource serDataSource) : base(serClip, serDataSource)
        {
        }
    }
}
