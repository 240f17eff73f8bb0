// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kind of an access point, as the server's model names it.
namespace Dranetia.Phoenix.Common.Model
{
    public enum AccessPointType
    {
        ACCESS_POINT_TYPE_UNKNOWN,
        ACCESS_POINT_TYPE_DOOR,
        ACCESS_POINT_TYPE_DOOR_WITH_READER,
        ACCESS_POINT_TYPE_DOOR_WITH_READER_CAMERA
    }
}
