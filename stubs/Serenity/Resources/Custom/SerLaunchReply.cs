// Stand-in for the video management server's client SDK (Dranetia.Serenity): the answer of a workstation to views sent to it (the data of a client push acknowledgement).
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerLaunchReply : ISerLaunchReply
    {
        public string RequestId { get; set; }
        public LaunchReplyStatus Status { get; set; }
        [JsonConverter(typeof(ConcreteConverter<SerDestination>))]
        public ISerDestination Destination { get; set; }

        /// <summary>
        /// The reply in the given JSON; null when it is not a reply.
        /// </summary>
        public static SerLaunchReply ParseData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<SerLaunchReply>(data);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
