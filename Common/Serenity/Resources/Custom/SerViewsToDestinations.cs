// Stand-in for the video management server's client SDK (Dranetia.Serenity): the views sent and where they go.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerViewsToDestinations
    {
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerDestination>))]
        public List<ISerDestination> DestinationList { get; set; } = new List<ISerDestination>();
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerWorkspace>))]
        public List<ISerWorkspace> WorkspaceSourceList { get; set; } = new List<ISerWorkspace>();
        [JsonProperty(ItemConverterType = typeof(ConcreteConverter<SerTab>))]
        public List<ISerTab> TabSourceList { get; set; } = new List<ISerTab>();
    }
}
