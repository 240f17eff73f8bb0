using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// Zooms the scrubber with the mouse wheel: one notch steps to the next wider or narrower of the view model's scopes.
    /// </summary>
    public class ZoomHelper
    {
        private readonly PlaybackScrubberBase _scrubber;

        public ZoomHelper(PlaybackScrubberBase scrubber, FrameworkElement element)
        {
            _scrubber = scrubber;
            element.MouseWheel += Element_MouseWheel;
        }

        private void Element_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var viewModel = _scrubber.ViewModel;
            if (viewModel == null || viewModel.Scopes.Count == 0)
            {
                return;
            }
            var scope = e.Delta > 0
                ? viewModel.Scopes.LastOrDefault(s => s.Value < viewModel.ScopeInMinutes)
                : viewModel.Scopes.FirstOrDefault(s => s.Value > viewModel.ScopeInMinutes);
            if (scope != null)
            {
                viewModel.ScopeInMinutes = scope.Value;
                e.Handled = true;
            }
        }
    }
}
