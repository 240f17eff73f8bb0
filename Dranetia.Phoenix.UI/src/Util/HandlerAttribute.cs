using System;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Marks a method that the messenger calls with a message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class HandlerAttribute : Attribute
    {
    }
}
