// Stand-in for the video management server's client SDK (Dranetia.Serenity): an alarm input of a device.
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAlarmInput
    {
        string Name { get; }
        AlarmState State { get; }
        AlarmInputType AlarmType { get; }
        Task<ISerDevice> GetDeviceAsync();
    }
}
