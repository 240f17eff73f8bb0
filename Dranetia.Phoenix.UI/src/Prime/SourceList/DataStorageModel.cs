/*
 * Read-only display model for a data storage that keeps the storage, its device and the oldest
 * data time, and picks a display name once at construction.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using System;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DataStorageModel: SeObservableObject
    {
        private readonly ISerDataStorage _dataStorage;

        public DataStorageModel(ISerDataStorage dataStorage, ISerDevice device, DateTime? oldestData)
        {
            _dataStorage = dataStorage;
            SerDevice = device;
            OldestData = oldestData;
            // Name falls back from the storage name to the device name to a localized unknown
            // label; a storage with an empty name on a device named Cam1 shows Cam1.
            Name = dataStorage.Name;
            if (string.IsNullOrEmpty(Name))
            {
                Name = device.Name;
            }

            if (string.IsNullOrEmpty(Name))
            {
                Name = PhoenixStrings.DataSourceInfoSerialUnknownLabel;
            }
        }

        public string Name { get; }
        /// <summary>
        /// Failover is read from the storage on each access, not captured at construction.
        /// </summary>
        public bool Failover => _dataStorage.Failover;
        public ISerDevice SerDevice { get; }
        public DateTime? OldestData { get;}
    }
}
