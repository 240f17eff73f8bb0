// Stand-in for the video management server's client SDK (Dranetia.Serenity): turns the SDK's resources into JSON and back.
using Dranetia.Serenity.Interfaces.Transport;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Transport
{
    public class SerenitySerializer : ISerenitySerializer
    {
        public string Serialize(object value) => JsonConvert.SerializeObject(value);

        public T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
