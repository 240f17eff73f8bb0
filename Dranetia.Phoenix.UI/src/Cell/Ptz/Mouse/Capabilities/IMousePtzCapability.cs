using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    /// <summary>
    /// One mouse PTZ mode; handlers return true when this capability consumed the event so others
    /// are not offered it.
    /// </summary>
    public interface IMousePtzCapability : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when this capability takes or gives up mouse capture.
        /// </summary>
        event EventHandler MouseCaptured;
        event EventHandler MouseReleased;

        /// <summary>
        /// Only a capability that reports ready should get button presses.
        /// </summary>
        bool IsMouseAbleToBeManaged { get; }

        Cursor Cursor { get; }

        bool Active { get; }

        bool IsReadyForMouseAction { get; }

        Task<bool> OnMouseLeftButtonDown(MouseButtonEventArgs eventArgs);

        Task<bool> OnMouseLeftButtonUp(MouseEventArgs eventArgs);

        /// <summary>
        /// This lets the capability know about mouse moves for thoughs which need to know
        /// (this method exists so that, when other capabilities are active, the currently active
        /// capability still knows about where the mouse moved)
        /// </summary>
        /// <param name="eventArgs"></param>
        void NotifyMouseMove(MouseEventArgs eventArgs);

        /// <summary>
        /// NotifyMouseMove reaches every capability, while OnMouseMove goes only to the one
        /// handling input.
        /// </summary>
        Task<bool> OnMouseMove(MouseEventArgs eventArgs);

        Task<bool> OnMouseWheel(MouseWheelEventArgs eventArgs);

        Task OnMouseEnterView(MouseEventArgs eventArgs);

        Task OnMouseLeaveView(MouseEventArgs eventArgs);

        /// <summary>
        /// Leaves the mode and releases any mouse capture.
        /// </summary>
        Task TurnOff();
    }
}
