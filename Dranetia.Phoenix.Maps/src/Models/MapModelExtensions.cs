/*
 * Converts Serenity server objects into the map view models and translates between resource type
 * strings, situation strings, access statuses and the icon enums. ToMapDrawingModel wraps a
 * drawing with its file-backed actions. ToMapMarkerModel first builds a marker from position and
 * direction, returns early with an Unknown icon when no usable resource is attached, and otherwise
 * hands off to ProcessRelatedResource. ProcessRelatedResource reads the reference type and the
 * embedded resource to set TargetType and TargetState and to attach a RelatedResourceModel. The
 * remaining helpers are plain lookups, and GetMapResourceType reverses ToSerResourceTypeString for
 * the four known types.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Maps.Icons;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.Maps.Models
{
    /// <summary>
    /// Extension methods for maps related models
    /// </summary>
    public static class MapModelExtensions
    {
        /// <summary>
        /// Converts <see cref="ISerDrawing"/> to <see cref="MapDrawingModel"/>
        /// </summary>
        /// <param name="drawing"></param>
        /// <param name="fileIo"></param>
        /// <param name="numberOfMarkers"></param>
        /// <returns></returns>
        public static MapDrawingModel ToMapDrawingModel(this ISerDrawing drawing, IFileIO fileIo, int numberOfMarkers = 0)
        {
            // The marker count given here becomes the model's NumberOfCameras, and the
            // DrawingActions get their own FileCache over the supplied IFileIO.
            var actions = new DrawingActions(drawing, new FileCache(fileIo));
            return new MapDrawingModel(drawing.ID, drawing.Name, drawing.Provider, drawing.ImageType, actions, numberOfMarkers);
        }

        internal static async Task<MapMarkerModel> ToMapMarkerModel(this ISerMarker serMarker)
        {
            // Status must stay last in this initializer: assigning Location or Angle ORs Updated
            // into Status, so assigning Unmodified afterwards resets it and a freshly loaded
            // marker is not dirty. A null Direction gives an angle of 0.
            var model = new MapMarkerModel { Id = serMarker.Id, Location = new Point(serMarker.X, serMarker.Y), Angle = serMarker.Direction ?? 0, Status = MapMarkerStatus.Unmodified };

            //This marker has no resource attached to it
            if (serMarker.ResourceRef == null)
            {
                // No RelatedResourceModel is attached here, so text filtering sees an empty name
                // and number, and id filtering always treats the marker as filtered out.
                model.TargetType = IconTargetType.Unknown;
                return model;
            }

            //The reference resource has not been attached to the marker, constituting invalid data
            if (serMarker.EmbeddedResource == null)
            {
                // Same outcome as an unattached marker, but logged, since the reference points to
                // a resource that was not embedded.
                Log.Warn($"A resource ref exists, but there is no embedded resource for {serMarker.ResourceRef.Type}/{serMarker.ResourceRef.Id}");
                model.TargetType = IconTargetType.Unknown;
                return model;
            }

            //In spite of the marker data looking good so far, an exception is thrown while hydrating that isn't able to be recovered
            try
            {
                // Failures are logged and not rethrown, so the caller still gets the marker with
                // whatever was set before the throw. RelatedResourceModel is assigned only at the
                // end of ProcessRelatedResource, so it stays null if the failure came earlier.
                await ProcessRelatedResource(model, serMarker);
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to process embedded resource in marker {serMarker.Id} {serMarker.EmbeddedResource}",
                    ex);
            }

            return model;
        }

        /// <summary>
        /// Processes a related resource of a marker 
        /// </summary>
        private static async Task ProcessRelatedResource(MapMarkerModel mapMarkerModel, ISerMarker serMarker)
        {
            // These defaults stand when the embedded resource is not the interface expected for
            // its type. A RelatedResourceModel is still created with the reference id, but with no
            // name or number.
            MapResourceType resourceType = MapResourceType.Unknown;
            string name = null;
            int? number = null;
            var resource = serMarker.EmbeddedResource;

            switch (serMarker.ResourceRef.Type)
            {
                case "AccessPoint":
                    resourceType = MapResourceType.AccessPoint;
                    if (resource is ISerAccessPoint accessPoint)
                    {
                        name = accessPoint.Name;
                        switch (accessPoint.AccessType)
                        {
                            case Common.Model.AccessPointType.ACCESS_POINT_TYPE_DOOR_WITH_READER:
                                mapMarkerModel.TargetType = IconTargetType.DoorWithReader;
                                break;
                            // A door with reader and camera is shown with the Gate icon. Every
                            // access type not listed falls back to Door.
                            case Common.Model.AccessPointType.ACCESS_POINT_TYPE_DOOR_WITH_READER_CAMERA:
                                mapMarkerModel.TargetType = IconTargetType.Gate;
                                break;

                            default:
                                mapMarkerModel.TargetType = IconTargetType.Door;
                                break;

                        }

                        // Offline device state wins over any access status. Otherwise only the
                        // first status entry is converted; on an empty list FirstOrDefault yields
                        // the enum's default value, which is then converted like any other.
                        if (accessPoint.State == Common.Model.DeviceState.Offline)
                        {
                            mapMarkerModel.TargetState = IconTargetState.Offline;
                        }
                        else
                        {
                            mapMarkerModel.TargetState = accessPoint.Status.FirstOrDefault().ToIconTargetState();
                        }
                    }
                    break;

                case "AlarmInput":
                    resourceType = MapResourceType.AlarmInput;
                    if (resource is ISerAlarmInput alarm)
                    {
                        name = alarm.Name;
                        ISerDevice device = null;
                        //prep the device the alarm is assigned to for state verification
                        try
                        {
                            // If the lookup throws, device stays null and the check below treats
                            // the alarm as offline.
                            device = await alarm.GetDeviceAsync();
                        }
                        catch (Exception ex)
                        {
                            Log.WarnException($"Failed to fetch device associated with alarm {name}, marker icon may be incorrect", ex);
                        }

                        //verify only, test device exists and is online
                        if (device?.State?.Equals("online") == true)
                        {
                            //online devices can display an alarm condition; it is kept apart from the
                            //state, as the alarm situations keep it, so that the alarm can clear
                            mapMarkerModel.TargetState = IconTargetState.Online;
                            mapMarkerModel.IconName.AlertActive = alarm.State == Common.Model.AlarmState.Active;
                        }
                        else
                        {
                            mapMarkerModel.TargetState = IconTargetState.Offline;
                        }


                        // The order of these assignments does not change the final icon, because
                        // MarkerIconName rebuilds its key on every property set.
                        if (alarm.AlarmType == Common.Model.AlarmInputType.Fire)
                        {
                            mapMarkerModel.TargetType = IconTargetType.FireAlarm;
                        }
                        else
                        {
                            mapMarkerModel.TargetType = IconTargetType.AlarmInput;
                        }
                    }
                    break;

                case "DataSource":
                    resourceType = MapResourceType.DataSource;
                    // Fixed is the fallback when the resource is not a data source or is neither
                    // immersive nor PTZ.
                    mapMarkerModel.TargetType = IconTargetType.Fixed;
                    if (resource is ISerDataSource dataSource)
                    {
                        name = dataSource.Name;
                        number = dataSource.Number;

                        //force the data source to make updated depenedncy calls
                        try
                        {
                            // Awaited before IsPTZ is read below; on failure IsPTZ is read as it
                            // already stands.
                            await dataSource.EnsurePtzCapabilitiesAreAccurate();
                        }
                        catch (Exception ex)
                        {
                            Log.WarnException(
                                $"Failed to query PTZ controller, marker icon may be incorrect for {dataSource.Name}",
                                ex);
                        }

                        // Immersive is checked first, so a device that is both immersive and PTZ
                        // shows the Immersive icon.
                        if (dataSource.DeviceInfo.IsImmersive)
                        {
                            mapMarkerModel.TargetType = IconTargetType.Immersive;
                        }
                        else if (dataSource.IsPTZ)
                        {
                            mapMarkerModel.TargetType = IconTargetType.Ptz;
                        }

                        mapMarkerModel.TargetState = dataSource.IsOnline ? IconTargetState.Online : IconTargetState.Offline;
                    }
                    break;

                case "Drawing":
                    resourceType = MapResourceType.Drawing;
                    mapMarkerModel.TargetType = IconTargetType.Drawing;
                    // Drawing markers are always shown as Online; the embedded drawing supplies
                    // only the name.
                    mapMarkerModel.TargetState = IconTargetState.Online;
                    if (resource is ISerDrawing drawing)
                    {
                        name = drawing.Name;
                    }
                    break;

                default:
                    // An unrecognised reference type leaves resourceType as Unknown, yet still
                    // falls through to the RelatedResourceModel creation below.
                    mapMarkerModel.TargetType = IconTargetType.Unknown;
                    break;
            }

            // Resource is set to the embedded object even when it did not match the expected
            // interface, so consumers cannot assume its concrete type from ResourceType.
            mapMarkerModel.RelatedResourceModel = new RelatedResourceModel(serMarker.ResourceRef.Id, resourceType, number, name)
            {
                Resource = resource
            };
        }

        /// <summary>
        /// Any status without a case here, including UNKNOWN, maps to IconTargetState.Unknown. For
        /// example, OPENED maps to Open and PROPPED maps to Propped.
        /// </summary>
        internal static IconTargetState ToIconTargetState(this Common.Model.AccessStatus accessStatus)
        {
            switch (accessStatus)
            {
                case Common.Model.AccessStatus.CLOSED:
                    return IconTargetState.Closed;
                case Common.Model.AccessStatus.FAULTED:
                    return IconTargetState.Faulted;
                case Common.Model.AccessStatus.FORCED:
                    return IconTargetState.Forced;
                case Common.Model.AccessStatus.LOCKED:
                    return IconTargetState.Locked;
                case Common.Model.AccessStatus.OPENED:
                    return IconTargetState.Open;
                case Common.Model.AccessStatus.PROPPED:
                    return IconTargetState.Propped;
                case Common.Model.AccessStatus.UNLOCKED:
                    return IconTargetState.Unlocked;
            }

            return IconTargetState.Unknown;
        }

        /// <summary>
        /// Uses the same door situation strings that MapMarkerModel.UpdateFromSituation handles.
        /// "system/access_door_unknown" and every other string fall through to UNKNOWN.
        /// </summary>
        public static Common.Model.AccessStatus ToNewAccessStatus(this string situationType)
        {
            switch (situationType)
            {
                case "system/access_door_closed":
                    return Common.Model.AccessStatus.CLOSED;
                case "system/access_door_faulted":
                    return Common.Model.AccessStatus.FAULTED;
                case "system/access_door_forced":
                    return Common.Model.AccessStatus.FORCED;
                case "system/access_door_locked":
                    return Common.Model.AccessStatus.LOCKED;
                case "system/access_door_opened":
                    return Common.Model.AccessStatus.OPENED;
                case "system/access_door_propped":
                    return Common.Model.AccessStatus.PROPPED;
                case "system/access_door_unlocked":
                    return Common.Model.AccessStatus.UNLOCKED;
            }

            return Common.Model.AccessStatus.UNKNOWN;
        }

        /// <summary>
        /// The returned strings match the ResourceRef.Type values switched on in
        /// ProcessRelatedResource. Unknown and any other value give an empty string rather than
        /// null.
        /// </summary>
        internal static string ToSerResourceTypeString(this MapResourceType resourceType)
        {
            switch (resourceType)
            {
                case MapResourceType.DataSource:
                    return "DataSource";
                case MapResourceType.Drawing:
                    return "Drawing";
                case MapResourceType.AccessPoint:
                    return "AccessPoint";
                case MapResourceType.AlarmInput:
                    return "AlarmInput";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Matching uses invariant culture and ignores case, so "dataSource" and "DATASOURCE" both
        /// give DataSource. Null, empty or whitespace input, and any unlisted name, give Unknown.
        /// </summary>
        public static MapResourceType GetMapResourceType(string resourceType)
        {
            if (string.IsNullOrWhiteSpace(resourceType))
            {
                return MapResourceType.Unknown;
            }

            // Output from ToSerResourceTypeString round-trips through these checks. The empty
            // string it returns for Unknown comes back as Unknown via the whitespace check above.
            if (resourceType.Equals("DataSource", StringComparison.InvariantCultureIgnoreCase))
            {
                return MapResourceType.DataSource;
            }

            if (resourceType.Equals("AccessPoint", StringComparison.InvariantCultureIgnoreCase))
            {
                return MapResourceType.AccessPoint;
            }

            if (resourceType.Equals("Drawing", StringComparison.InvariantCultureIgnoreCase))
            {
                return MapResourceType.Drawing;
            }

            if (resourceType.Equals("AlarmInput", StringComparison.InvariantCultureIgnoreCase))
            {
                return MapResourceType.AlarmInput;
            }

            return MapResourceType.Unknown;
        }

        /// <summary>
        /// Creates a vector from one point to another.
        /// Logically: <paramref name="second"/> - <paramref name="first"/>;
        /// </summary>
        public static Vector VectorTo(this Point first, Point second)
        {
            //Source: https://stackoverflow.com/a/22957221
            return new Vector(second.X - first.X, second.Y - first.Y);
        }
    }
}
