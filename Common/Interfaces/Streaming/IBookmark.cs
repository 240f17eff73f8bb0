using System;

namespace Dranetia.Phoenix.Interfaces.Streaming
{
    /// <summary>
    /// A marked moment of a data source.
    /// </summary>
    public interface IBookmark
    {
        string DataSourceId { get; }

        DateTime Time { get; }
    }
}
