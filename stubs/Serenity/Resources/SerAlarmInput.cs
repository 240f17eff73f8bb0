// Stand-in for the video management server's client SDK (Dranetia.Serenity): an alarm input held in memory.
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerAlarmInput : SerResourceBase, ISerAlarmInput
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public AlarmState State { get; set; }
        public AlarmInputType AlarmType { get; set; }

        /// <summary>
        /// The device the input belongs to; null when the system does not hold it.
        /// </summary>
        [JsonIgnore]
        public ISerDevice Device { get; set; }

        public Task<ISerDevice> GetDeviceAsync() => Task.FromResult(Device);
    }
}
