using System;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// A window with a video underlay window beneath it that the renderer draws into.
    /// </summary>
    public interface ILayer
    {
        int Id { get; }

        Window Window { get; }

        IntPtr UnderlayWindowHandle { get; }

        Task<IntPtr> UnderlayProcessStarted { get; }

        event EventHandler<IsDraggingChangedEventArgs> IsDraggingChanged;
    }
}
