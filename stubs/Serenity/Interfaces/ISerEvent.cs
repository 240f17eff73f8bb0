// Stand-in for the video management server's client SDK (Dranetia.Serenity): an event of a system.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerEvent
    {
        string ID { get; }
        string SystemId { get; }
        string OriginSystemId { get; }
        string Situation_Type { get; }
        string Source_Device_ID { get; }
        string Source_Client_ID { get; }
        string Source_User_Name { get; }
        string Generator_Device_ID { get; }
        string Time { get; }
        string Ack_State { get; }
        string Ack_Time { get; }
        string Ack_User { get; }
        string Ack_Client_Id { get; set; }
        int Severity { get; }
        bool Initial { get; }
        bool? Audible_Notify { get; }
        IDictionary<string, object> Properties { get; }
        ISerDevice EmbeddedDevice { get; }

        Task<EventPostResult> AcknowledgeAsync();
        Task<EventPostResult> SilenceAsync(int durationInSeconds);
        Task<ISerSituation> GetSituationAsync();
        Task<ISerDevice> GetSourceDeviceAsync();
        Task<string> GetFriendlySourceNameAsync();
        Task<ISerAccessPoint> GetAccessPointFromProperties();
        string GetAccessPointIdFromProperties();
        Task<ISerAlarmInput> GetAlarmInputFromProperties();
        string GetAlarmInputIdFromProperties();
        Task<ISerDataSource> GetDataSourceIdFromAlarmIndex(int alarmIndex);
        Task<ISerDataSource> GetDataSourceFromProperties();
        Task<IList<ISerDataSource>> GetAllAssociatedDataSources();
        Task<IList<ISerDataSource>> GetDataSourcesFromResources();
        Task<IList<ISerDataSource>> GetDataSourcesFromSourceDevice();
        Dictionary<string, object> GetModOriginalFromProperties();
        Dictionary<string, object> GetModChangesFromProperties();
        string GetAnalyticBehaviorName();
        string GetAnalyticObjectType();
    }
}
