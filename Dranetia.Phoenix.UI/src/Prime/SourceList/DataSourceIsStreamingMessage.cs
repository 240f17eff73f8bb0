/*
 * Messenger payload reporting whether an on-screen data source is streaming;
 * OnScreenDataSourceManager sends it, with the data source ID as token, each time it recomputes
 * that source's streaming state.
 */
using Dranetia.Phoenix.DataTypes.Streaming;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DataSourceIsStreamingMessage : MessageBase
    {
        public OnScreenDataSource OnScreenDataSource { get; }
        public bool IsStreaming { get; }

        public DataSourceIsStreamingMessage(OnScreenDataSource onScreenDataSource, bool isStreaming)
        {
            OnScreenDataSource = onScreenDataSource;
            IsStreaming = isStreaming;
        }
    }
}
