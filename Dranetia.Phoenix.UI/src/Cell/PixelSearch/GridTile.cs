using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
    /// <summary>
    /// Render tiles for a square grid size.
    /// Make sure to set the DataContext to <see cref="GridTileViewModel"/>.
    /// </summary>
    public class GridTile : Border
    {
        public GridTile()
        {
            // Set tile border thickness dynamically so that there's no repetition in tile grid.
            // Each grid tile renders right and bottom border but not the left and top.
            // Left border for each tile is drawn by the right border of the previous tile.
            // Top border for each tile is drawn by the bottom border of the tile above.
            // The 2nd condition is necessary to draw right and bottom borders for tiles at
            // the right and bottom ends.
        }

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected),
            typeof(bool),
            typeof(GridTile),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty SquareGridSizeProperty = DependencyProperty.Register(
            nameof(SquareGridSize),
            typeof(int),
            typeof(GridTile),
            new PropertyMetadata(default(int), OnSquareGridSizeChanged));

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public int SquareGridSize
        {
            get => (int)GetValue(SquareGridSizeProperty);
            set => SetValue(SquareGridSizeProperty, value);
        }

        private static void OnSquareGridSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tile = (GridTile)d;

            // Every tile draws its left and top edges. Only tiles in the last row or column also
            // get a bottom or right edge, so lines shared between neighbours are drawn once. In a
            // 3x3 grid, the tile at row 2, column 2 gets a thickness of 1 on all four sides.
            var thickness = new Thickness(1, 1, 0, 0);

            // If grid row is last row, draw bottom border of tile.
            if (Grid.GetRow(tile) == tile.SquareGridSize - 1)
            {
                thickness.Bottom = 1;
            }

            // If grid column is last column, draw right border of tile.
            if (Grid.GetColumn(tile) == tile.SquareGridSize - 1)
            {
                thickness.Right = 1;
            }

            tile.BorderThickness = thickness;
        }
    }
}
