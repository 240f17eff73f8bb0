using System;
using System.IO;
using System.Xml.Serialization;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using GalaSoft.MvvmLight.Messaging;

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
        private readonly object _sync = new object();

        public MonitorConfigRepository()
        {
            MonitorConfigCollection = Load();
        }

        public MonitorConfigCollection MonitorConfigCollection { get; }

        private static string FilePath => Path.Combine(CommonDirectories.CommonAppDataFolder, MonitorConfigFileName);

        public void Save(bool notify)
        {
            lock (_sync)
            {
                Directory.CreateDirectory(CommonDirectories.CommonAppDataFolder);
                using (var stream = File.Create(FilePath))
                {
                    _serializer.Serialize(stream, MonitorConfigCollection);
                }
            }
            if (notify)
            {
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
                Log.Error("Could not read the monitor configuration file.", ex);
            }
            return new MonitorConfigCollection();
        }
    }
}
