// Stand-in for the video management server's client SDK (Dranetia.Serenity): how a monitor's screen is split into cells.
namespace Dranetia.Serenity.Enums
{
    public enum CellLayout
    {
        Single,
        SingleFullDisplay,
        PTZ,
        Custom
    }
}
