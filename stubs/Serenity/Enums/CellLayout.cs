// Stand-in for the video management server's client SDK (Dranetia.Serenity): how a monitor's screen is split into cells.
namespace Dranetia.Serenity.Enums
{
    public enum CellLayout
    {
        Single,
        SingleFullDisplay,
        PTZ,
        Custom,
        Grid2x2,
        Grid3x3,
        Grid4x4,
        Grid5x5,
        Grid6x6,
        Grid7x7,
        Grid8x8,
        Grid9x9
    }
}
