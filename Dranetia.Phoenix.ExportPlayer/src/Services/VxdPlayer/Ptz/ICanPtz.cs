/*
 * Pan, tilt and zoom contract. Each mouse handler receives the size of the surface along with the
 * event; the other methods pan, tilt, zoom or stop directly, and both zoom methods default to
 * continuous.
 */
using System.Windows;
using System.Windows.Input;

namespace Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz
{
    internal interface ICanPtz
    {
        void OnMouseWheel( Size size, MouseWheelEventArgs e );
        void OnMouseLeftButtonDown( Size size, MouseButtonEventArgs e );
        void OnMouseLeftButtonUp( Size size, MouseButtonEventArgs e );
        void OnMouseMove( Size size, MouseEventArgs e );
        void OnMouseDoubleClick( Size size, MouseButtonEventArgs e );
        void PanRight();
        void PanLeft();
        void TiltDown();
        void TiltUp();
        void ZoomOut( bool continuous = true );
        void ZoomIn( bool continuous = true );
        void Stop();
    }
}
