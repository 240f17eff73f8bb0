using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Messages
{
    public class CenterCameraOnMapMessage : MessageBase
    {
        /// <summary>
        /// Data source ID for the camera that the map is being requested to center on.
        /// </summary>
        public string DataSourceId { get; set; }

        /// <summary>
        /// CameraNumber of the camera for the map to center on.
        /// </summary>
        public string CameraNumber { get; set; }

        /// <summary>
        /// SystemId to check against systemId parameter of LaunchToolMessage to varify
        /// which system the message should be processed for.
        /// </summary>
        public string SystemId { get; }

        /// <summary>
        /// Creates a map action that notifies the map plugin to center on the
        /// dataSourceId and cameraNumber provided.
        /// </summary>
        /// <param name="dataSourceId">DataSourceId of the camera to center on</param>
        /// <param name="cameraNumber">CameraNumber of the camera to center on</param>
        /// <param name="systemId">Owner of DataSourceId</param>
        public CenterCameraOnMapMessage(string dataSourceId, string cameraNumber, string systemId = null)
        {
            // DataSourceId and CameraNumber stay settable after construction.
            DataSourceId = dataSourceId;
            CameraNumber = cameraNumber;
            // SystemId is get-only and set only here. Null, the default, means no system was given
            // to check against LaunchToolMessage.
            SystemId = systemId;
        }
    }
}
