using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Dranetia.Phoenix.Common.Serialization
{
    /// <summary>
    /// JSON text of objects (Json.NET), for settings and files the client keeps.
    /// </summary>
    public static class SerializationHelper
    {
        public static string SerializeObjectUsingJsonConvert(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T DeserializeObjectUsingJsonConvert<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static Task<T> DeserializeObjectUsingJsonConvertAsync<T>(string json)
        {
            return Task.Run(() => JsonConvert.DeserializeObject<T>(json));
        }
    }
}
