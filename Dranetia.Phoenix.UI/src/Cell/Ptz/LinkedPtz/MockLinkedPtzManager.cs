using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz
{
    public class MockLinkedPtzManager : SeManagerBase, ILinkedPtzManager
    {
        #region Constructors

        public MockLinkedPtzManager(ISecurityManager securityManager, IMessenger messenger = null)
            : base(securityManager, messenger)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// A single Random instance is shared by all instances of this class.
        /// </summary>
        private static readonly Random _randomGenerator = new Random();

        /// <summary>
        /// Returns an empty list rather than null when linked PTZ is not available, and a new list
        /// on every call. Fresh IDs are generated each time, so the two entries never keep stable
        /// IDs between calls.
        /// </summary>
        public Task<IList<DataSourceModel>> GetLinkedDataSources(DataSourceModel dataSource)
        {
            var models = new List<DataSourceModel>();
            if (IsLinkedPtzAvailable(dataSource))
            {
                models.Add(new DataSourceModel
                {
                    DataSourceID = Guid.NewGuid().ToString(),
                    Name = $"Spectra 2"
                });

                models.Add(new DataSourceModel
                {
                    DataSourceID = Guid.NewGuid().ToString(),
                    Name = "Spectrometer"
                });
            }

            return Task.FromResult((IList<DataSourceModel>)models);
        }

        public bool IsLinked(DataSourceModel dataSource)
        {
            switch (dataSource.DeviceType)
            {
                case StreamingDeviceType.Video:
                case StreamingDeviceType.ImmersiveVideoPanoramicCamera:
                case StreamingDeviceType.ImmersiveVideoTelescopicCamera:
                case StreamingDeviceType.ImmersiveVideoTrackingCamera:
                    // Next(0, 2) returns 0 or 1, so each call on these device types is true about
                    // half the time. Repeated calls for the same source can therefore disagree.
                    return _randomGenerator.Next(0, 2) == 1;
            }

            return false;
        }

        public bool IsLinkedPtzAvailable(DataSourceModel dataSource)
        {
            // Availability is the inverse of the source's Ptz flag.
            return !dataSource.Ptz;
        }

        public void SendLinkedPtzPoint(ISerPtzController serPtzController, double x, double y)
        {
            
        }
        #endregion
    }
}
