using System;

namespace Dranetia.Phoenix.Common.Processes
{
    /// <summary>
    /// A running process that can be watched for its exit.
    /// </summary>
    public interface IProcess
    {
        int Id { get; }

        bool HasExited { get; }

        event EventHandler Exited;
    }
}
