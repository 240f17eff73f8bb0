using System;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// A view model that asks its window to close.
    /// </summary>
    public interface IRequestClose
    {
        event EventHandler RequestClose;
    }
}
