using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// Model to allow managation of a particular audio clip independently inside a cell.
    /// </summary>
    public class AudioClipModel : ClipModelBase
    {
        /// <summary>
        /// Creates a new audio clip model instance
        /// </summary>
        /// <param name="serClip">NewGeneration comabatable clip object</param>
        /// <param name="serDataSource">The NewGeneration compatable data source</param>
        public AudioClipModel(ISerClip serClip, ISerDataSource serDataSource) : base(serClip, serDataSource)
        {
        }
    }
}
