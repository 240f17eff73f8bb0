using System.Windows;
using System.Windows.Threading;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// The parts of a framework element that the managers it registers with read.
    /// </summary>
    public interface IFrameworkElement
    {
        bool IsLoaded { get; }

        double ActualWidth { get; }

        double ActualHeight { get; }

        Dispatcher Dispatcher { get; }

        Point PointToScreen(Point point);
    }
}
