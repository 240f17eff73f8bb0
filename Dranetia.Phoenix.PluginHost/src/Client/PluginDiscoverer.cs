/*
 * Finds plugin assemblies on disk and describes each one. DiscoverPlugins gathers .exe and .dll
 * files from a Plugins folder beside the running assembly and from a shared folder under common
 * application data. It loads each file, takes its first type implementing IPlugin and filters by
 * processor architecture. It then creates a short-lived instance to read the plugin's name,
 * version and other details, and returns the results sorted by name. Files that fail to load, hold
 * no plugin or throw while being read are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public class PluginDiscoverer
    {
        private const string pluginDir = "Plugins";
        /// <summary>
        /// Several patterns separated by '|'; GetFiles searches each in turn.
        /// </summary>
        private const string pluginExtMask = "*.exe|*.dll";
        private readonly ILogger _logger;
        private static readonly Type _pluginType = typeof(IPlugin);

        public PluginDiscoverer(ILogger logger)
        {
            _logger = logger;
        }

        public ICollection<PluginStartupInfo> DiscoverPlugins(ISet<ProcessorArchitecture> architectures)
        {
            string localPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string dir = Path.Combine(localPath, pluginDir);

            string commonLocalPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string common = Path.Combine(commonLocalPath, @"Dranetia\OpsCenter\Plugins");

            // Only the local folder is required. When it is missing the method returns null even
            // if the shared folder exists, whereas a missing shared folder just adds nothing.
            if (!Directory.Exists(dir))
            {
                _logger.Debug("The path " + dir + " does not exist.");
                return null;
            }

            var files = new List<string>();
            files.AddRange(GetFiles(dir, pluginExtMask, SearchOption.AllDirectories));
            if (Directory.Exists(common))
            {
                files.AddRange(GetFiles(common, pluginExtMask, SearchOption.AllDirectories));
            }

            // Moves every EventViewer.exe to the front, so its assembly is loaded and instantiated
            // before the others. The final sort by name still decides the returned order; because
            // OrderBy is stable, this move only affects entries with equal names.
            foreach (var eventViewer in files.Where(f => f.EndsWith("\\EventViewer.exe")).ToList())
            {
                files.Remove(eventViewer);
                files.Insert(0, eventViewer);
            }

            var pluginStartups = new List<PluginStartupInfo>();

            foreach (string file in files)
            {
                Type type = GetTypeThatImplementsIPlugin(file);
                if (type == null)
                {
                    continue;
                }

                ProcessorArchitecture architecture = type.Assembly.GetName().ProcessorArchitecture;
                if (!architectures.Contains(architecture))
                {
                    continue;
                }

                // Only x86 counts as 32-bit, so an AnyCPU (MSIL) assembly is reported as 64.
                bool is32Bit = architecture == ProcessorArchitecture.X86;
                PluginStartupInfo psi = GetPluginStartUpInfo(type, is32Bit);
                if (psi != null)
                {
                    _logger.Debug($"Found {psi.Name} in {psi.FullAssemblyPath} as {psi.Bits}-bit.");
                    pluginStartups.Add(psi);
                }
            }

            return pluginStartups.OrderBy(p => p.Name).ToList();
        }

        /// <summary>
        /// Returns the first type that has an interface with IPlugin's full name, or null. Every
        /// exception along the way becomes null, such as the BadImageFormatException that
        /// GetAssemblyName raises for a native file. Because the match is by name, a type built
        /// against another copy of IPlugin also matches; the cast in GetPluginStartUpInfo then
        /// decides.
        /// </summary>
        private Type GetTypeThatImplementsIPlugin(string file)
        {
            try
            {
                var an = AssemblyName.GetAssemblyName(file);

                var a = Assembly.Load(an);
                if (a == null)
                {
                    // file is not an assembly
                    return null;
                }

                Type[] types = new Type[0];
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException reflectionException)
                {
                    // When some types cannot be loaded, the exception still carries the ones that
                    // could, with nulls in place of the rest.
                    types = reflectionException.Types.Where(t => t != null).ToArray();
                }

                foreach (Type type in types)
                {
                    // find IPlugin
                    var interfaceType = type.GetInterface(_pluginType.FullName);
                    if (interfaceType != null)
                    {
                        return type;
                    }
                }
            }
            catch
            {
                // Didn't resolve to a valid assembly file
            }

            return null;
        }

        /// <summary>
        /// The plugin is constructed with a FakePluginViewOfHost and disposed as soon as its
        /// properties are read. Null strings become empty, except Description, which is passed
        /// through as is. Any failure, including a failing cast or constructor, is logged and
        /// yields null, which DiscoverPlugins skips.
        /// </summary>
        private PluginStartupInfo GetPluginStartUpInfo(Type type, bool is32)
        {
            // Make a temp instance of the plugin to get basic info out of it.
            try
            {
                using (var plugin = (IPlugin)Activator.CreateInstance(type, new FakePluginViewOfHost()))
                {
                    var pluginType = plugin.GetType();
                    string location = pluginType.Assembly.Location;
                    string mainClassName = pluginType.FullName;

                    return new PluginStartupInfo
                    {
                        FullAssemblyPath = location,
                        AssemblyName = Path.GetFileNameWithoutExtension(location),
                        Bits = is32 ? 32 : 64,
                        MainClass = mainClassName,
                        Name = plugin.Name ?? "",
                        Version = plugin.Version ?? "",
                        Key = plugin.GetPluginKey() ?? "",
                        PluginID = plugin.PluginID ?? "",
                        IsOverlay = plugin.IsOverlay,
                        Description = plugin.Description
                    };
                }
            }
            catch (Exception e)
            {
                Log.WarnException("Failed to get plugin startup info", e);
            }

            return null;
        }

        /// <summary>
        /// For example, "*.exe|*.dll" runs two searches under path and returns both results merged
        /// into one sorted list.
        /// </summary>
        public static List<string> GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            string[] searchPatterns = searchPattern.Split('|');
            var files = new List<string>();

            foreach (string sp in searchPatterns)
                files.AddRange(System.IO.Directory.GetFiles(path, sp, searchOption));

            files.Sort();
            return files;
        }
    }
}
