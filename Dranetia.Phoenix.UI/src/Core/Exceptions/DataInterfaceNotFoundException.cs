/*
 * Exception type offering the three usual constructors: none, a message, or a message and inner
 * exception.
 */
using System;

namespace Dranetia.Phoenix.UI.Core.Exceptions
{
    public class DataInterfaceNotFoundException : Exception
    {
        public DataInterfaceNotFoundException() { }
        public DataInterfaceNotFoundException(string message) : base(message) { }
        public DataInterfaceNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}
