/*
 * Shared base for pan-tilt-zoom controllers. It keeps the Tucson controller provider for
 * subclasses, gives every mouse handler an empty default, and leaves the pan, tilt, zoom and stop
 * moves abstract.
 */
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz
{
    internal abstract class PtzBase : ICanPtz
    {
        public PtzBase(IHaveTucsonController haveTucsonController)
        {
            TucsonControllerProvider = haveTucsonController;
        }

        protected IHaveTucsonController TucsonControllerProvider { get; }

        public virtual void OnMouseLeftButtonDown(Size size, MouseButtonEventArgs e) { }

        public virtual void OnMouseLeftButtonUp(Size size, MouseButtonEventArgs e) { }

        public virtual void OnMouseMove(Size size, MouseEventArgs e) { }

        public virtual void OnMouseWheel(Size size, MouseWheelEventArgs e) { }

        /// <summary>
        /// A double-click becomes one wheel notch with a positive delta, so a subclass that zooms
        /// in on a positive wheel delta zooms in one step.
        /// </summary>
        public virtual void OnMouseDoubleClick(Size size, MouseButtonEventArgs e)
        {
            // for zoom use "MouseWheel" behavior
            OnMouseWheel(size, new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, 1));
        }

        public abstract void PanRight();

        public abstract void PanLeft();

        public abstract void TiltDown();

        public abstract void TiltUp();

        public abstract void ZoomOut(bool continuous = true);

        public abstract void ZoomIn(bool continuous = true);

        public abstract void Stop();
    }
}
