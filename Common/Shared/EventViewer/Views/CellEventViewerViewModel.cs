using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Shared.EventViewer.Services;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Shared.EventViewer.Views
{
    /// <summary>
    /// The event viewer shown in a video cell: the events of the cell's system, filtered to the
    /// cell's device.
    /// </summary>
    public class CellEventViewerViewModel : EventViewerViewModel
    {
        private readonly IEventViewerDataAdapter _dataAdapter;

        public CellEventViewerViewModel(IEventViewerDataAdapter dataAdapter, ICommonGlobalWindowManager windowManager, ILogger logger)
            : base(dataAdapter, windowManager, logger)
        {
            _dataAdapter = dataAdapter;
        }

        public string DeviceId { get; private set; }

        public async Task Initialize(ISerSystem system, string deviceId, string deviceName)
        {
            DeviceId = deviceId;
            FilterText = deviceName;
            AddSystems(await _dataAdapter.GetConnectedSystems());
        }
    }
}
