// Stand-in for the video management server's client SDK (Dranetia.Serenity): an event held by an in-memory system; acknowledging or silencing changes its state there.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerEvent : ISerEvent
    {
        public const string ACK_NEEDED = "ack_needed";
        public const string NO_ACK_NEEDED = "no_ack_needed";
        public const string ACKED = "acked";
        public const string SILENCED = "silenced";

        public string ID { get; set; }
        public string Situation_Type { get; set; }
        public string Source_Device_ID { get; set; }
        public string Source_Client_ID { get; set; }
        public string Source_User_Name { get; set; }
        public string Generator_Device_ID { get; set; }
        public string Time { get; set; }
        public string Ack_State { get; set; } = NO_ACK_NEEDED;
        public string Ack_Time { get; set; }
        public string Ack_User { get; set; }
        public string Ack_Client_Id { get; set; }
        public int Severity { get; set; }
        public bool Initial { get; set; }
        public bool? Audible_Notify { get; set; }
        public IDictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();

        [JsonIgnore]
        internal SerSystemData System { get; set; }
        [JsonIgnore]
        internal SerUser User { get; set; }

        public string SystemId => System?.Id;
        /// <summary>
        /// Set only on an event another system forwarded; every event here is the system's own.
        /// </summary>
        public string OriginSystemId => null;
        public ISerDevice EmbeddedDevice => null;

        public Task<EventPostResult> AcknowledgeAsync()
        {
            return Task.FromResult(SetAckState(ACK_NEEDED, ACKED));
        }

        /// <summary>
        /// Silences an event waiting for acknowledgement; a duration of 0 ends the silence.
        /// </summary>
        public Task<EventPostResult> SilenceAsync(int durationInSeconds)
        {
            return Task.FromResult(durationInSeconds > 0 ? SetAckState(ACK_NEEDED, SILENCED) : SetAckState(SILENCED, ACK_NEEDED));
        }

        private EventPostResult SetAckState(string from, string to)
        {
            if (Ack_State != from && !(from == ACK_NEEDED && Ack_State == SILENCED && to == ACKED))
            {
                return new EventPostResult { Success = false };
            }
            Ack_State = to;
            Ack_Time = DateTime.UtcNow.ToString("o");
            Ack_User = User?.Name;
            return new EventPostResult { Success = true, UpdatedEvent = this };
        }

        public Task<ISerSituation> GetSituationAsync()
        {
            return Task.FromResult<ISerSituation>(System?.Situations.FirstOrDefault(s => s.SituationType == Situation_Type));
        }

        public Task<ISerDevice> GetSourceDeviceAsync()
        {
            var device = System?.Devices.FirstOrDefault(d => d.Id == Source_Device_ID);
            if (device != null)
            {
                device.System = System;
            }
            return Task.FromResult<ISerDevice>(device);
        }

        public Task<string> GetFriendlySourceNameAsync()
        {
            var dataSource = System?.DataSources.FirstOrDefault(d => d.ID == Source_Device_ID || d.ID == this.GetDataSourceIdFromProperties());
            return Task.FromResult(dataSource?.Name ?? Source_User_Name ?? Source_Device_ID);
        }

        public Task<ISerAccessPoint> GetAccessPointFromProperties()
        {
            var id = GetAccessPointIdFromProperties();
            return Task.FromResult<ISerAccessPoint>(System?.AccessPoints.FirstOrDefault(a => a.ID == id));
        }

        public string GetAccessPointIdFromProperties() => SerEventExtensions.GetString(this, SerConstants.EventKeys.ACCESS_POINT_ID);

        public Task<ISerAlarmInput> GetAlarmInputFromProperties()
        {
            var id = GetAlarmInputIdFromProperties();
            return Task.FromResult<ISerAlarmInput>(System?.AlarmInputs.FirstOrDefault(a => a.ID == id));
        }

        public string GetAlarmInputIdFromProperties() => SerEventExtensions.GetString(this, "alarm_input_id");

        /// <summary>
        /// The input data source of the event's source device that has the alarm index.
        /// </summary>
        public Task<ISerDataSource> GetDataSourceIdFromAlarmIndex(int alarmIndex)
        {
            var record = System?.DataSources.FirstOrDefault(d => d.DataSourceType == DataSourceType.Input && d.DeviceId != null
                                                                 && d.DeviceId == Source_Device_ID && d.Index == alarmIndex);
            return Task.FromResult<ISerDataSource>(record == null ? null : new InMemoryDataSource(record, System));
        }

        public Task<ISerDataSource> GetDataSourceFromProperties()
        {
            var id = this.GetDataSourceIdFromProperties();
            var record = System?.DataSources.FirstOrDefault(d => d.ID == id);
            return Task.FromResult<ISerDataSource>(record == null ? null : new InMemoryDataSource(record, System));
        }

        public async Task<IList<ISerDataSource>> GetAllAssociatedDataSources()
        {
            var dataSource = await GetDataSourceFromProperties();
            return dataSource == null ? new List<ISerDataSource>() : new List<ISerDataSource> { dataSource };
        }

        public Task<IList<ISerDataSource>> GetDataSourcesFromResources() => GetAllAssociatedDataSources();

        public Task<IList<ISerDataSource>> GetDataSourcesFromSourceDevice()
        {
            return Task.FromResult<IList<ISerDataSource>>(System?.DataSources.Where(d => d.DeviceId != null && d.DeviceId == Source_Device_ID)
                                                              .Select(d => (ISerDataSource)new InMemoryDataSource(d, System)).ToList()
                                                          ?? new List<ISerDataSource>());
        }

        public Dictionary<string, object> GetModOriginalFromProperties() => SerEventExtensions.GetDictionary(this, "mod_original");

        public Dictionary<string, object> GetModChangesFromProperties() => SerEventExtensions.GetDictionary(this, "mod_changes");

        public string GetAnalyticBehaviorName() => SerEventExtensions.GetString(this, "analytic_behavior_name");

        public string GetAnalyticObjectType() => SerEventExtensions.GetString(this, "analytic_object_type");
    }
}
