// Stand-in for the video management server's client SDK (Dranetia.Serenity): what an event's properties tell.
using System;
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Newtonsoft.Json.Linq;

namespace Dranetia.Serenity.Utils
{
    public static class SerEventExtensions
    {
        public const string CLIENT_PUSH_SITUATION = "system/client_push";
        public const string CLIENT_PUSH_ACK_SITUATION = "system/client_push_ack";

        private static readonly string[] ACKNOWLEDGEABLE_STATES = { SerEvent.ACK_NEEDED, SerEvent.SILENCED };

        public static bool IsClientPushEvent(this ISerEvent serEvent) => serEvent?.Situation_Type == CLIENT_PUSH_SITUATION;

        public static bool IsClientPushAckEvent(this ISerEvent serEvent) => serEvent?.Situation_Type == CLIENT_PUSH_ACK_SITUATION;

        public static bool Acknowledgeable(this ISerEvent serEvent) => Array.IndexOf(ACKNOWLEDGEABLE_STATES, serEvent?.Ack_State) >= 0;

        public static string GetFriendlySourceName(ISerEvent serEvent)
        {
            return serEvent?.EmbeddedDevice?.Name ?? serEvent?.Source_Device_ID;
        }

        public static string GetFriendlySourceUser(this ISerEvent serEvent)
        {
            return serEvent?.Source_User_Name;
        }

        /// <summary>
        /// The situation's name when given, else the situation type.
        /// </summary>
        public static string SerEventToToDisplayName(this ISerEvent serEvent, string situationName)
        {
            return string.IsNullOrEmpty(situationName) ? serEvent?.Situation_Type : situationName;
        }

        public static string GetDataSourceIdFromProperties(this ISerEvent serEvent) => GetString(serEvent, "data_source_id");

        /// <summary>
        /// -1 when the event names no alarm input index.
        /// </summary>
        public static int GetAlarmIndexFromProperties(this ISerEvent serEvent)
        {
            return int.TryParse(GetString(serEvent, "alarm_index"), out var index) ? index : -1;
        }

        public static bool TryGetRequestId(this ISerEvent serEvent, out Guid requestId)
        {
            return Guid.TryParse(GetString(serEvent, "request_id"), out requestId);
        }

        public static bool TryGetPayloadDataType(this ISerEvent serEvent, out DataType dataType)
        {
            dataType = default;
            var value = GetString(serEvent, "data_type");
            return value != null && Enum.TryParse(value, true, out dataType);
        }

        internal static string GetString(ISerEvent serEvent, string key)
        {
            object value = null;
            return serEvent?.Properties?.TryGetValue(key, out value) == true ? value?.ToString() : null;
        }

        internal static Dictionary<string, object> GetDictionary(ISerEvent serEvent, string key)
        {
            object value = null;
            if (serEvent?.Properties?.TryGetValue(key, out value) != true || value == null)
            {
                return new Dictionary<string, object>();
            }
            return value as Dictionary<string, object> ?? JObject.FromObject(value).ToObject<Dictionary<string, object>>();
        }
    }
}
