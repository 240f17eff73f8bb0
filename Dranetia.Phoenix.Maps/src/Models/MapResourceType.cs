/*
 * Categories of map resource; Unknown is the zero value and therefore the default.
 */
namespace Dranetia.Phoenix.Maps.Models
{
    public enum MapResourceType
    {
        Unknown,
        DataSource,
        Drawing,
        AccessPoint,
        AlarmInput
    }
}
