// Stand-in for the video management server's client SDK (Dranetia.Serenity): the file format of snapshots.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum SnapshotFileFormat
    {
        Png,
        Jpg
    }
}
