// Stand-in for the video management server's client SDK (Dranetia.Serenity): the place of a cell in a layout.
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerCellDefinition : ISerCellDefinition
    {
        public uint Index { get; set; }
        public uint Row { get; set; }
        public uint Column { get; set; }
        public uint Width { get; set; }
        public uint Height { get; set; }
    }
}
