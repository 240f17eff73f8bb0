using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
    public class PixelSearchGrid : Grid
    {
        private bool _isMouseLeftButtonDown;
        private Point _ogMouseDownPoint;

        public PixelSearchGrid()
        {
            MouseDown += Grid_MouseDown;
            MouseMove += Grid_MouseMove;
            MouseLeftButtonUp += Grid_MouseLeftButtonUp;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Return if left button isn't down.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // Captures the mouse so the drag keeps updating, and the button release is still
            // received, after the pointer leaves the grid.
            _isMouseLeftButtonDown = true;
            _ogMouseDownPoint = e.GetPosition(this);
            CaptureMouse();

            // Stop bubbling the event. Parent ItemsControl uses mouse movement
            // to zoom out.
            e.Handled = true;
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseLeftButtonDown = false;
            ReleaseMouseCapture();
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseLeftButtonDown)
            {
                return;
            }

            // Holding Shift adds to the selection, Ctrl removes from it, and holding neither
            // replaces it. When both are held, Ctrl wins and tiles are deselected.
            bool isDragModeToggledOn = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool isDragModeToggledOff = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            // No need to clear selection if user is holding shift or ctrl key.
            if (!isDragModeToggledOn && !isDragModeToggledOff)
            {
                foreach (GridTile gridTile in Children.OfType<GridTile>())
                {
                    gridTile.IsSelected = false;
                }
            }

            // The selection is recomputed on every move from the rectangle spanning the mouse-down
            // point and the current point, so shrinking the drag deselects tiles again in replace
            // mode.
            var selectedTiles = GetSelectedTiles(e.GetPosition(this));

            foreach (GridTile gridTile in selectedTiles.OfType<GridTile>())
            {
                bool shouldToggleSelection = !isDragModeToggledOff;
                gridTile.IsSelected = shouldToggleSelection;
            }

            e.Handled = true;
        }

        private List<DependencyObject> GetSelectedTiles(Point mouseLocation)
        {
            var selectedElements = new List<DependencyObject>();

            // Create geometry parameters for selection rectangle.
            var geometryParams =
                new GeometryHitTestParameters(new RectangleGeometry(new Rect(_ogMouseDownPoint, mouseLocation)));

            // Return continue because since grid tiles don't intersect or clip
            // each other, we don't need to check all parts of grid tiles inside
            // the selection rectangle.
            HitTestResultCallback resultCallback = result => HitTestResultBehavior.Continue;

            HitTestFilterCallback filterCallback = element =>
            {
                // We only need grid tiles and must ignore grid lines inside
                // Grid, i.e., this.
                if (VisualTreeHelper.GetParent(element) == this)
                {
                    selectedElements.Add(element);
                }

                return HitTestFilterBehavior.Continue;
            };

            VisualTreeHelper.HitTest(this, filterCallback, resultCallback, geometryParams);

            return selectedElements;
        }
    }
}
