/*
 * Implements click-to-center PTZ. A point given as percentages of the cell is sent through the PTZ
 * adapter, with rotation taken into account.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public interface ICenterComponent : IPtzComponent
    {
        bool IsClickToCenterAvailable { get; }

        /// <summary>
        /// The mode defaults to Auto. displayIndicatorAction is optional and can be left null.
        /// </summary>
        Task Center(Point pointPercents, CenterOnPointMode mode = CenterOnPointMode.Auto, Action displayIndicatorAction = null);

        VideoRotation Rotation { get; set; }

        void Initialize(IPtzAdapter ptzAdapter);
    }
}
