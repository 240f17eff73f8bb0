// Stand-in for the video management server's client SDK (Dranetia.Serenity): a cell layout (grid) of a tab.
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerCellGridDefinition : ISerCellGridDefinition
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public bool IsAccessable { get; set; }
        [Newtonsoft.Json.JsonProperty(ItemConverterType = typeof(Dranetia.Serenity.Utils.ConcreteConverter<SerCellDefinition>))]
        public IList<ISerCellDefinition> Cells { get; set; } = new List<ISerCellDefinition>();
    }
}
