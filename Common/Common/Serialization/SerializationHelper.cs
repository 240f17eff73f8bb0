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

        /// <summary>
        /// JSON that names the types as the handling asks, so derived types can be read back.
        /// </summary>
        public static string SerializeObjectUsingJsonConvert(object value, TypeNameHandling typeNameHandling)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { TypeNameHandling = typeNameHandling });
        }

        /// <summary>
        /// Reads JSON whose type names the binder resolves (and restricts).
        /// </summary>
        public static T DeserializeObjectUsingJsonConvert<T>(string json, TypeNameHandling typeNameHandling,
            Newtonsoft.Json.Serialization.ISerializationBinder binder)
        {
            return JsonConvert.DeserializeObject<T>(json,
                new JsonSerializerSettings { TypeNameHandling = typeNameHandling, SerializationBinder = binder });
        }

        public static Task<T> DeserializeObjectUsingJsonConvertAsync<T>(string json)
        {
            return Task.Run(() => JsonConvert.DeserializeObject<T>(json));
        }
    }
}
