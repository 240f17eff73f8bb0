// Stand-in for the video management server's client SDK (Dranetia.Serenity): a cell layout (grid) of a tab.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerCellGridDefinition
    {
        string ID { get; }
        string Name { get; }
        bool IsAccessable { get; set; }
        IList<ISerCellDefinition> Cells { get; set; }
    }
}
