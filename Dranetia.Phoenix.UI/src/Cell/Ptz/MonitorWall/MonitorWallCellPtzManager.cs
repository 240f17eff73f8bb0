/*
 * Holds the optical and digital PTZ controllers for one monitor-wall cell and rebuilds them
 * whenever the cell's data source changes. Before each rebuild, Dispose shuts down the current
 * optical controller, resets both properties to NullPtzController.Instance and bumps a version
 * counter. A plain video source gets its optical controller asynchronously, and the counter lets a
 * late result be shut down instead of replacing a newer one. Immersive and frame sources use one
 * controller for both properties.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using SourceList = Dranetia.Phoenix.UI.Prime.SourceList;

namespace Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall
{
    public class MonitorWallCellPtzManager : NotifyPropertyChangedBase, IMonitorWallCellPtzManager, IDisposable
    {
        public IPtzController PtzController { get; private set; } = NullPtzController.Instance;
        public IPtzController DigitalPtzController { get; private set; } = NullPtzController.Instance;
        private readonly MonitorWallTabEnvironment _tabEnvironment;
        /// <summary>
        /// Incremented on every Dispose. An async rebuild whose captured value no longer matches
        /// belongs to a superseded update.
        /// </summary>
        private int _updateVersion;

        public MonitorWallCellPtzManager(MonitorCellModel monitorCell, MonitorWallTabEnvironment tabEnvironment)
        {
            _tabEnvironment = tabEnvironment;
            // UpdatePtzController is async void, so the constructor returns before a video
            // source's controller has been created, and both properties hold
            // NullPtzController.Instance until then.
            UpdatePtzController(monitorCell);
        }

        /// <summary>
        /// Dispose runs synchronously first, so the old controller is shut down before any await.
        /// </summary>
        public async void UpdatePtzController(MonitorCellModel monitorCell)
        {
            Dispose();
            await UpdatePtzControllerAsync(monitorCell);
        }

        public void Reset()
        {
            PtzController.Reset();
            DigitalPtzController.Reset();
        }

        // It's safe to call this over and over.
        public void Dispose()
        {
            _updateVersion++;
            PtzController.Shutdown();
            PtzController = NullPtzController.Instance;
            DigitalPtzController = NullPtzController.Instance;
        }


        /// <summary>
        /// A source that is not an IxmeriaDataSourceModel, or any device type not listed here,
        /// leaves both properties as NullPtzController.Instance.
        /// </summary>
        private async Task UpdatePtzControllerAsync(MonitorCellModel monitorCell)
        {
            var version = _updateVersion;
            var dataSourceModel = monitorCell.DataSourceModel as SourceList.IxmeriaDataSourceModel;
            if (dataSourceModel != null)
            {
                var deviceType = dataSourceModel.DeviceType;
                switch (deviceType)
                {
                    case Dranetia.Phoenix.Interfaces.Devices.StreamingDeviceType.Video:
                        var ptzController = await MonitorWallSerenityPtzControllerFactory.CreatePtzController(dataSourceModel.SerDataSource, _tabEnvironment);
                        // Example: an update starts at version 3, and then another update or a
                        // Dispose raises the counter to 4 during the await. The controller built
                        // here is shut down and discarded.
                        if (version != _updateVersion)
                        {
                            ptzController.Shutdown();
                            break;
                        }
                        PtzController = ptzController;
                        // Only plain video gets a separate digital controller next to the optical
                        // one.
                        DigitalPtzController = MonitorWallDigitalPtzControllerFactory.CreatePtzController(monitorCell, _tabEnvironment);
                        break;
                    case Dranetia.Phoenix.Interfaces.Devices.StreamingDeviceType.ImmersiveVideoTrackingCamera:
                    case Dranetia.Phoenix.Interfaces.Devices.StreamingDeviceType.ImmersiveVideoTelescopicCamera:
                    case Dranetia.Phoenix.Interfaces.Devices.StreamingDeviceType.ImmersiveVideoPanoramicCamera:
                        PtzController = MonitorWallImmersivePtzControllerFactory.CreatePtzController(monitorCell, _tabEnvironment);
                        DigitalPtzController = PtzController;
                        break;
                    case Dranetia.Phoenix.Interfaces.Devices.StreamingDeviceType.Frames:
                        PtzController = MonitorWallDigitalPtzControllerFactory.CreatePtzController(monitorCell, _tabEnvironment);
                        DigitalPtzController = PtzController;
                        break;
                }
            }
        }
    }
}
