// Stand-in for the video management server's client SDK (Dranetia.Serenity): what every resource of a system has.
using System;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerResourceBase : ISerResourceBase
    {
        public virtual string Type { get; set; }
        public string SystemId { get; set; }
        public string SystemName { get; set; }
        [JsonIgnore]
        public Version ApiVersion { get; set; }
        [JsonIgnore]
        public ISerenityClient Client { get; set; }
    }
}
