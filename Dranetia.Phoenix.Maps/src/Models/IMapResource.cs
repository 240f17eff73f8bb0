/*
 * Read-only description of a map resource: id, name, resource category and icon target type.
 */
using Dranetia.Phoenix.Maps.Icons;

namespace Dranetia.Phoenix.Maps.Models
{
    public interface IMapResource
    {
        string Id { get; }
        string Name { get; }
        MapResourceType ResourceType { get; }
        IconTargetType MapIconTargetType { get; }
    }
}
