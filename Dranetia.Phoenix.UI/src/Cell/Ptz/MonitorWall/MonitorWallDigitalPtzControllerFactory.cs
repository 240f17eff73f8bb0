/*
 * Creates the digital PTZ controller for a monitor-wall cell; each call returns a new
 * MonitorWallDigitalPtzController built from the given cell and tab environment.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;

namespace Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall
{
    internal class MonitorWallDigitalPtzControllerFactory
    {
        /// <summary>
        /// Nothing is cached, so every call produces a separate controller.
        /// </summary>
        internal static IPtzController CreatePtzController(MonitorCellModel monitorCell, MonitorWallTabEnvironment tabEnvironment)
        {
            return new MonitorWallDigitalPtzController(monitorCell, tabEnvironment);
        }
    }
}
