// Stand-in for the video management server's client SDK (Dranetia.Serenity): a collaborative tab's change as one workstation pushes it to the others (kept in Common with the tabs).
using System;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerTabUpdate
    {
        public Guid TabId { get; set; }

        /// <summary>
        /// The open tab the change was made in; that tab does not take its own change back.
        /// </summary>
        public Guid OriginatorTabInstanceId { get; set; }

        public string OriginatorsName { get; set; }

        [JsonConverter(typeof(ConcreteConverter<SerTab>))]
        public ISerTab Tab { get; set; }

        [JsonConverter(typeof(ConcreteConverter<SerCellGridDefinition>))]
        public ISerCellGridDefinition CellGridDefinition { get; set; }
    }
}
