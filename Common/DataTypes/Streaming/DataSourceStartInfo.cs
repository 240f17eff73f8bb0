using System;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// Starts a data source live when no play parameter is given.
    /// </summary>
    public class DataSourceStartInfo : IDataSourceStartInfo
    {
        /// <summary>
        /// A zero loop and a null play parameter make this the live start.
        /// </summary>
        public DataSourceStartInfo(string id) : this(id, TimeSpan.Zero, null)
        {
        }

        public DataSourceStartInfo(string id, TimeSpan loopDuration, PlayParameter playParameter)
        {
            // Kept as given. Nothing checks loopDuration for a negative value.
            ID = id;
            LoopDuration = loopDuration;
            PlayParameter = playParameter;
        }

        public string ID { get; }

        public TimeSpan LoopDuration { get; }

        public PlayParameter PlayParameter { get; }
    }
}
