// Stand-in for the video management server's client SDK (Dranetia.Serenity): the place of a cell in a layout.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerCellDefinition
    {
        uint Index { get; set; }
        uint Row { get; set; }
        uint Column { get; set; }
        uint Width { get; set; }
        uint Height { get; set; }
    }
}
