// Stand-in for the video management server's client SDK (Dranetia.Serenity): RecordFramerate.
namespace Dranetia.Serenity.Interfaces
{
    public enum RecordFramerate
    {
        High,
        Low
    }
}
