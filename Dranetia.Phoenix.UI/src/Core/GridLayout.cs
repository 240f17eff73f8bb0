using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Core
{
    internal static class GridLayout
    {
        /// <summary>
        /// Adds a star column.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="element">The element.</param>
        /// <param name="relativeValue">The relative value.</param>
        /// <returns>Grid.</returns>
        public static Grid AddStarColumn(this Grid grid, UIElement element, double relativeValue = 1)
        {
            return AddColumn(grid, element, new GridLength(relativeValue, GridUnitType.Star));
        }

        /// <summary>
        /// Adds a column.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="column">The column.</param>
        /// <param name="gridLength">Length of the grid.</param>
        /// <returns>Grid.</returns>
        public static Grid AddColumn(this Grid grid, UIElement column, GridLength? gridLength = null)
        {
            var itemLength = gridLength ?? GridLength.Auto;
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = itemLength });
            // The element is placed in row 0 of the column just added.
            AddChild(grid, column, grid.ColumnDefinitions.Count - 1, 0);

            return grid;
        }

        /// <summary>
        /// Adds the columns.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="columns">The columns.</param>
        /// <returns>Grid.</returns>
        public static Grid AddColumns(this Grid grid, params UIElement[] columns)
        {
            // Each element gets its own Auto column, appended after any existing ones.
            columns.ForEach(c => AddColumn(grid, c));
            return grid;
        }

        public static Grid AddColumns(this Grid grid, System.Collections.Generic.IEnumerable<UIElement> columns)
        {
            columns.ForEach(c => AddColumn(grid, c));
            return grid;
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="grid">The grid.</param>
        /// <param name="uiElement">The UI element.</param>
        /// <param name="col">The col.</param>
        /// <param name="row">The row.</param>
        /// <returns>Grid.</returns>
        public static Grid AddChild<T>(this Grid grid, T uiElement, int col, int row)
            where T : UIElement
        {
            // Missing columns and rows are added as Auto so the indices are valid; e.g. col 2 on
            // an empty grid adds three columns.
            while (grid.ColumnDefinitions.Count <= col)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }

            while (grid.RowDefinitions.Count <= row)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            Grid.SetColumn(uiElement, col);
            Grid.SetRow(uiElement, row);
            // Adding an element that already has a parent throws.
            grid.Children.Add(uiElement);
            return grid;
        }
    }
}
