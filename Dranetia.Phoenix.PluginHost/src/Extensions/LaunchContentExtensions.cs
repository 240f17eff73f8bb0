/*
 * Turns dragged launch content into a DropPayload of data-source, plugin and map start infos, and
 * converts LaunchContent to and from JSON that carries .NET type names. Deserialize first checks
 * every $type in the JSON against a list of allowed types and returns null for any other type
 * name, unparsable text or a deserialization error. Plugin names live in a LaunchContent's
 * ReservedParams under PluginNameKey.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Maps;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.PluginHost.Host;
using System;
using System.Linq;
using System.Windows;

namespace Dranetia.Phoenix.PluginHost.Extensions
{
    public static class LaunchContentExtensions
    {
        public static bool IsValidLaunchContent(this DragEventArgs e)
        {
            return IsValidLaunchContent(e.Data);
        }

        public static bool IsValidLaunchContent(this IDataObject dataObject)
        {
            return LaunchContentHelpers.IsValidLaunchContent(dataObject);
        }

        /// <summary>
        /// Null content throws; a null ReservedParams or a missing key yields an empty string, and
        /// a non-plugin is only warned about and then read the same way.
        /// </summary>
        private static string GetPluginName(this LaunchContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException();
            }

            if (content.ReservedParams == null)
            {
                return string.Empty;
            }

            if (!IsPlugin(content))
            {
                Log.Warn("Trying to get the Plugin Name from a non-plugin object");
            }

            string name;
            content.ReservedParams.TryGetValue(LaunchContentConstants.PluginNameKey, out name);
            return name ?? string.Empty;
        }

        /// <summary>
        /// Returns an empty string unless the data holds a LaunchContent that is a plugin; the
        /// as-cast yields null for other objects, and IsPlugin(null) is false.
        /// </summary>
        public static string GetPluginName(this IDataObject dataObject)
        {
            if (dataObject.GetDataPresent(typeof(LaunchContent)))
            {
                var contents = dataObject.GetData(typeof(LaunchContent)) as LaunchContent;

                if (IsPlugin(contents))
                {
                    return GetPluginName(contents);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Null content or a pluginName failing HasValue throws ArgumentNullException; a null
        /// ReservedParams throws ArgumentException.
        /// </summary>
        public static void SetPluginName(this LaunchContent content, string pluginName)
        {
            if (content == null || !pluginName.HasValue())
            {
                throw new ArgumentNullException();
            }

            if (content.ReservedParams == null)
            {
                throw new ArgumentException();
            }

            if (!IsPlugin(content))
            {
                Log.Warn("Trying to set the Plugin Name for a non-plugin object");
            }

            // Overwrites an existing key instead of calling Add, which throws on a duplicate key.
            if (content.ReservedParams.ContainsKey(LaunchContentConstants.PluginNameKey))
            {
                content.ReservedParams[LaunchContentConstants.PluginNameKey] = pluginName;
            }
            else
            {
                content.ReservedParams.Add(LaunchContentConstants.PluginNameKey, pluginName);
            }
        }

        public static bool IsPlugin(this LaunchContent content)
        {
            // Only these two launch types, or types derived from them, count as plugins.
            return (content is LaunchOverlayPlugin) || (content is LaunchContentPlugin);
        }

        public static DropPayload GetDropPayload(this IDataObject dataObject)
        {
            if (!IsValidLaunchContent(dataObject))
            {
                return DropPayload.Empty;
            }

            var contents = LaunchContentHelpers.GetValidLaunchContent(dataObject);

            // Overlay plugins can also be LaunchDataSource instances, so they are removed here;
            // their data source is mapped inside their plugin start info instead.
            var dataSources = contents.OfType<LaunchDataSource>()
                                      .Except(contents.OfType<LaunchOverlayPlugin>())
                                      .Select(Map).ToList();

            // The lambdas make the compiler choose the Map overload for each element's static
            // type.
            var contentPlugins = contents.OfType<LaunchContentPlugin>().Select(p => Map(p)).ToList();

            var overlayPlugins = contents.OfType<LaunchOverlayPlugin>().Select(p => Map(p)).ToList();

            var maps = contents.OfType<LaunchMap>().Select(p => Map(p)).ToList();

            // Content plugins come first in the combined list, followed by overlay plugins.
            var allPlugins = contentPlugins.Concat(overlayPlugins).ToList();

            return new DropPayload(dataSources, allPlugins, maps);
        }

        public static string Serialize(this LaunchContent content)
        {
            // TypeNameHandling.All writes a $type for objects and collections, which Deserialize
            // checks against its allowed types.
            return Newtonsoft.Json.JsonConvert.SerializeObject(content, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings
            {
                TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All
            });
        }

        public static LaunchContent Deserialize(this string serializedContent)
        {
            LaunchContent result = null;

            try
            {
                // The type names are checked before DeserializeObject, so Newtonsoft binds only
                // names that passed the check.
                if (!HasOnlyKnownTypeNames(serializedContent))
                {
                    return null;
                }

                result = Newtonsoft.Json.JsonConvert.DeserializeObject<LaunchContent>(serializedContent, new Newtonsoft.Json.JsonSerializerSettings
                {
                    TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Objects,
                    TypeNameAssemblyFormatHandling = Newtonsoft.Json.TypeNameAssemblyFormatHandling.Full
                });
            }
            catch (Exception)
            {

            }

            return result;
        }

        #region Helpers
        private static bool HasOnlyKnownTypeNames(string serializedContent)
        {
            var binder = new Newtonsoft.Json.Serialization.DefaultSerializationBinder();
            // A JSON value that is not a container, such as a bare number, holds no $type
            // properties and passes.
            var container = Newtonsoft.Json.Linq.JToken.Parse(serializedContent) as Newtonsoft.Json.Linq.JContainer;
            if (container == null)
            {
                return true;
            }

            foreach (var property in container.Descendants().OfType<Newtonsoft.Json.Linq.JProperty>())
            {
                // Every $type property at any depth is examined, and a non-string value rejects
                // the whole input.
                if (property.Name != "$type")
                {
                    continue;
                }

                if (property.Value.Type != Newtonsoft.Json.Linq.JTokenType.String)
                {
                    return false;
                }

                string typeName;
                string assemblyName;
                SplitTypeName((string)property.Value, out typeName, out assemblyName);
                // An unresolvable name makes the binder throw, which Deserialize catches, so the
                // result is null in that case too.
                if (!IsKnownType(binder.BindToType(assemblyName, typeName)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits at the first comma that lies outside brackets: "List`1[[A.B, Asm]], Lib" gives
        /// depth 1, 2, skips the inner comma, drops back to 0 and splits into "List`1[[A.B, Asm]]"
        /// and "Lib".
        /// </summary>
        private static void SplitTypeName(string fullyQualifiedTypeName, out string typeName, out string assemblyName)
        {
            int depth = 0;
            for (int i = 0; i < fullyQualifiedTypeName.Length; i++)
            {
                switch (fullyQualifiedTypeName[i])
                {
                    case '[':
                        depth++;
                        break;
                    case ']':
                        depth--;
                        break;
                    case ',':
                        if (depth == 0)
                        {
                            typeName = fullyQualifiedTypeName.Substring(0, i).Trim();
                            assemblyName = fullyQualifiedTypeName.Substring(i + 1).Trim();
                            return;
                        }
                        break;
                }
            }

            // Without a top-level comma the whole string is the type name and the assembly name is
            // null.
            typeName = fullyQualifiedTypeName.Trim();
            assemblyName = null;
        }

        /// <summary>
        /// Recursive: arrays are judged by their element type, and closed generics need both their
        /// definition and every type argument to be known.
        /// </summary>
        private static bool IsKnownType(Type type)
        {
            if (type == null)
            {
                return false;
            }

            if (type.IsArray)
            {
                return IsKnownType(type.GetElementType());
            }

            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                return IsKnownType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsKnownType);
            }

            // Any type from these assemblies, or any LaunchContent subtype, is accepted.
            var launchAssemblies = new[]
            {
                typeof(LaunchContent).Assembly,
                typeof(LaunchDataSource).Assembly,
                typeof(LaunchContentPlugin).Assembly,
                typeof(LaunchOverlayPlugin).Assembly,
                typeof(LaunchMap).Assembly
            };

            if (typeof(LaunchContent).IsAssignableFrom(type) || launchAssemblies.Contains(type.Assembly))
            {
                return true;
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                return true;
            }

            // Open definitions pass only for Nullable<> or System.Collections.Generic, so
            // List<LaunchMap> passes through List`1 plus LaunchMap.
            return type.IsGenericTypeDefinition &&
                   (type == typeof(Nullable<>) || type.Namespace == "System.Collections.Generic");
        }

        /// <summary>
        /// A missing loop duration becomes zero, a missing start time becomes the Unix epoch, and
        /// the seek time is always the current system clock instant.
        /// </summary>
        private static IDataSourceStartInfo Map(LaunchDataSource dataSource)
        {
            var dataSourceId = dataSource.DataSourceId;
            var loopDuration = dataSource.LoopDuration ?? TimeSpan.Zero;
            var isPlaying = dataSource.IsPlaying;
            var startedOnTils = NodaTime.Instant.FromUnixTimeMilliseconds(0);
            var seekTime = NodaTime.SystemClock.Instance.GetCurrentInstant();
            if (dataSource.StartTimeUtc.HasValue)
            {
                var startUtc = dataSource.StartTimeUtc.Value;
                if(startUtc.Kind != DateTimeKind.Utc)
                {
                    Log.Debug($"Start time should be UTC. It was {startUtc.Kind} instead. Converting to UTC.");
                    // ToUniversalTime treats Local and Unspecified values as local time.
                    startUtc = startUtc.ToUniversalTime();
                }
                startedOnTils = NodaTime.Instant.FromDateTimeUtc(startUtc);
            }
            var operation = dataSource.IsPlaying ? Interfaces.Streaming.DecoderOperation.Play : Interfaces.Streaming.DecoderOperation.Pause;

            // The first argument is 1 when playing and 0 when paused, matching the Play or Pause
            // operation.
            var play = new DataTypes.Streaming.PlayParameter(isPlaying ? 1 : 0, startedOnTils, seekTime, operation, 1);

            return new DataTypes.Streaming.DataSourceStartInfo(dataSourceId, loopDuration, play);
        }

        private static IPluginStartInfo Map(LaunchContentPlugin plugin)
        {
            return new DataTypes.Plugins.PluginStartInfo(plugin.PluginId, plugin.PluginKey, plugin.GetPluginName(), PluginType.Content);
        }

        private static IPluginStartInfo Map(LaunchOverlayPlugin plugin)
        {
            // A data source is attached only when the overlay plugin is also a LaunchDataSource
            // whose id IsNullOrEmpty rejects; otherwise it is null.
            var dataSourceId = (plugin as LaunchDataSource)?.DataSourceId;
            var dataSource = dataSourceId.IsNullOrEmpty() ? null : Map((LaunchDataSource)plugin);

            return new DataTypes.Plugins.PluginStartInfo(plugin.PluginId, plugin.PluginKey, plugin.GetPluginName(), PluginType.Overlay, dataSource);
        }

        /// <summary>
        /// A map start info carries only the map id.
        /// </summary>
        private static IMapStartInfo Map(LaunchMap map)
        {
            return new DataTypes.Maps.MapStartInfo(map.MapId);
        }

        #endregion
    }
}
