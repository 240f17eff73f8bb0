using System;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Marks a class of which the container keeps one shared instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class UnitySingletonAttribute : Attribute
    {
    }
}
