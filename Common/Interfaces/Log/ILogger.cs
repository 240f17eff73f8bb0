using System;

namespace Dranetia.Phoenix.Interfaces.Log
{
    /// <summary>
    /// A logger that services receive from the container.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Exception(Exception exception);

        void Exception(string message, Exception exception);

        void Flush();
    }
}
