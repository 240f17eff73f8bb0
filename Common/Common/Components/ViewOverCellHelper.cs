using System.Windows;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// For a view shown over a video cell: while set up, mouse presses inside the view stay in the
    /// view instead of reaching the cell below it (which would select or start dragging the cell).
    /// </summary>
    public class ViewOverCellHelper
    {
        private readonly FrameworkElement _view;
        private bool _isSetup;

        public ViewOverCellHelper(FrameworkElement view)
        {
            _view = view;
        }

        /// <summary>
        /// Called when the view is loaded; a second call does nothing.
        /// </summary>
        public void Setup()
        {
            if (_isSetup || _view == null)
            {
                return;
            }
            _isSetup = true;
            _view.MouseDown += View_MouseDown;
        }

        /// <summary>
        /// Called when the view is unloaded.
        /// </summary>
        public void Cleanup()
        {
            if (!_isSetup)
            {
                return;
            }
            _isSetup = false;
            _view.MouseDown -= View_MouseDown;
        }

        private static void View_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
