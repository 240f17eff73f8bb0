/*
 * Enumerates icon target kinds; Unknown is the zero value, so an unset field reads as Unknown.
 */
namespace Dranetia.Phoenix.Maps.Icons
{
    public enum IconTargetType
    {
        Unknown,
        UnknownDataSource,
        UnknownAlarm,
        UnknownAccessPoint,
        Fixed,
        Ptz,
        Immersive,
        Drawing,
        AlarmInput,
        FireAlarm,
        Gate,
        Door,
        DoorWithReader,
    }
}
