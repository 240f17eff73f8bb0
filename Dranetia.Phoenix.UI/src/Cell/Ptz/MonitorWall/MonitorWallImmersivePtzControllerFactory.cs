/*
 * Creates the immersive PTZ controller for a monitor-wall cell; each call returns a new
 * MonitorWallImmersivePtzController for the given cell and tab environment.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Immersive;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;

namespace Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall
{
    internal class MonitorWallImmersivePtzControllerFactory
    {
        /// <summary>
        /// Nothing is cached, so every call produces a separate controller.
        /// </summary>
        internal static IPtzController CreatePtzController(MonitorCellModel monitorCell, MonitorWallTabEnvironment tabEnvironment)
        {
            return new MonitorWallImmersivePtzController(monitorCell, tabEnvironment);
        }
    }
}
