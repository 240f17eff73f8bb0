using System;

namespace Dranetia.Phoenix.Interfaces.Windows
{
    /// <summary>
    /// Tells (by its handle) which window's size changed.
    /// </summary>
    public interface IWindowDimensionChangeProvider : IObservable<IntPtr>
    {
        void OnDimensionChanged(IntPtr windowHandle);
    }
}
