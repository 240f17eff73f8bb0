using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Maps
{
    /// <summary>
    /// A cell that supports ptz maps
    /// </summary>
    public interface ICanPtzMaps
    {
        /// <summary>
        /// Map PTZ operations for cells that show a map rather than video.
        /// </summary>
        bool IsPtzMode { get; }
        Task GoToHomePosition();
        Task SelectCamerasInView();

        Task LoadSelectedCameras();
        Task LoadCamerasInView();
    }
}
