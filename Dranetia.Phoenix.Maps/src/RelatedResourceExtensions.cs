/*
 * Derives icon state and type from a data source. The online flag picks online or offline, and the
 * device kind picks the icon type.
 */
using Dranetia.Phoenix.Maps.Icons;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Maps
{
    public static class RelatedResourceExtensions
    {
        public static IconTargetState GetIconTargetState(this ISerDataSource dataSource)
        {
            return !dataSource.IsOnline ? IconTargetState.Offline : IconTargetState.Online;
        }

        public static IconTargetType GetIconTargetType(this ISerDataSource dataSource)
        {
            if(dataSource is null) return IconTargetType.UnknownDataSource;

            // Immersive is checked before PTZ, so an immersive PTZ source still gets the Immersive
            // type. Every other source is Fixed.
            return dataSource.DeviceInfo.IsImmersive ? IconTargetType.Immersive : dataSource.IsPTZ ? IconTargetType.Ptz : IconTargetType.Fixed;

        }
    }
}
