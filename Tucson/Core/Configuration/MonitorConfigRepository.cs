using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// Reads and writes the monitor configuration file in the common application data folder; without a file
    /// the collection starts empty.
    /// </summary>
    public class MonitorConfigRepository : IMonitorConfigRepository
    {
        public const string MonitorConfigFileName = "MonitorConfiguration.xml";

        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(MonitorConfigCollection));
        /// <summary>
        /// Only Save takes this lock; Load runs once, from the constructor.
        /// </summary>
        private readonly object _sync = new object();

        public MonitorConfigRepository()
        {
            // Read once; the collection is never replaced, so later changes to the file are not
            // picked up.
            MonitorConfigCollection = Load();
        }

        public MonitorConfigCollection MonitorConfigCollection { get; }

        /// <summary>
        /// A new manager on each read; it keeps no state of its own.
        /// </summary>
        public MonitorConfigManager MonitorManager => new MonitorConfigManager(this);

        private static string FilePath => Path.Combine(CommonDirectories.CommonAppDataFolder, MonitorConfigFileName);

        /// <summary>
        /// The first extra port of the VNC server; each network monitor takes the next one, in the order of the
        /// collection.
        /// </summary>
        private const int FIRST_VNC_EXTRA_PORT = 5901;

        /// <summary>
        /// Two network monitors, 1920x1080 at 0,0 and at 1920,0, give
        /// "5901:1920x1080+0+0,5902:1920x1080+1920+0". With none, the string is empty. Values are
        /// cut to whole pixels. A screen left of the origin gives "+-1920". Adding a network
        /// monitor earlier in the collection shifts the later ports.
        /// </summary>
        public string GetVncExtraPortsConfigurationString()
        {
            var networkMonitors = MonitorConfigCollection.Where(c => c.ConnectionOption == ConnectionOption.Network).ToList();
            return string.Join(",", networkMonitors.Select((c, index) => string.Format(CultureInfo.InvariantCulture,
                "{0}:{1}x{2}+{3}+{4}", FIRST_VNC_EXTRA_PORT + index, (int)c.Monitor.Width, (int)c.Monitor.Height,
                (int)c.Monitor.TopLeft.X, (int)c.Monitor.TopLeft.Y)));
        }

        public void Save(bool notify)
        {
            lock (_sync)
            {
                // The folder may not exist yet on the first save.
                Directory.CreateDirectory(CommonDirectories.CommonAppDataFolder);
                // File.Create replaces the old file; exceptions reach the caller.
                using (var stream = File.Create(FilePath))
                {
                    _serializer.Serialize(stream, MonitorConfigCollection);
                }
            }
            if (notify)
            {
                // Sent after the lock is released; receivers get the collection itself.
                Messenger.Default.Send(MonitorConfigCollection);
            }
        }

        private static MonitorConfigCollection Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (var stream = File.OpenRead(FilePath))
                    {
                        return (MonitorConfigCollection)_serializer.Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing file and an unreadable one both give an empty collection; only an
                // unreadable one is logged.
                Log.Error("Could not read the monitor configuration file.", ex);
            }
            return new MonitorConfigCollection();
        }
    }
}
