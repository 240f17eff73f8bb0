// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerAlarmInputs.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAlarmInputs
    {
    }
}
