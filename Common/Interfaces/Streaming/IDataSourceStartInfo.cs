using System;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Cell;

namespace Dranetia.Phoenix.Interfaces.Streaming
{
    /// <summary>
    /// A data source to start in a cell, how long to loop it and where to play it from.
    /// </summary>
    public interface IDataSourceStartInfo : ICellStartInfo
    {
        string ID { get; }

        TimeSpan LoopDuration { get; }

        PlayParameter PlayParameter { get; }
    }
}
