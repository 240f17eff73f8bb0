using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Components.Panels;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl
{
    /// <summary>
    /// One cell of a monitor on a monitor wall view: shows the cell's source and selection, and
    /// asks the wall's selector to select (click) or maximize (double-click) it.
    /// </summary>
    public class MonitorWallDesignerItem : ContentControl
    {
        /// <summary>
        /// Orange marks the selected cell and dim gray every other cell; UpdateSelection picks
        /// between the two.
        /// </summary>
        private static readonly Brush SelectedBrush = Brushes.Orange;
        private static readonly Brush NormalBrush = Brushes.DimGray;
        private readonly Border _border;
        private MonitorCellModel _cell;

        public MonitorWallDesignerItem()
        {
            Focusable = true;
            var name = new TextBlock
            {
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            // The binding resolves against the border's DataContext, which the Cell setter sets to
            // the cell, so the text follows the cell's source name.
            name.SetBinding(TextBlock.TextProperty, new Binding("DataSourceModel.Name"));
            _border = new Border
            {
                BorderThickness = new Thickness(2),
                BorderBrush = NormalBrush,
                Background = Brushes.Black,
                Child = name
            };
            Content = _border;
        }

        public MonitorCellModel Cell
        {
            get => _cell;
            set
            {
                // Unhook the old cell first, so a cell that was replaced can no longer move or
                // recolour this item.
                if (_cell != null)
                {
                    _cell.PropertyChanged -= Cell_PropertyChanged;
                }
                _cell = value;
                _border.DataContext = _cell;
                if (_cell != null)
                {
                    _cell.PropertyChanged += Cell_PropertyChanged;
                }
                // The new cell raises no event for the values it already has, so position and
                // border are applied here.
                UpdateLayoutPosition();
                UpdateSelection();
            }
        }

        /// <summary>
        /// Places the item on its monitor's grid; a maximized cell fills the monitor and hides the
        /// others.
        /// </summary>
        internal void UpdateLayoutPosition()
        {
            var layout = _cell?.CellLayout;
            var maximizedCell = _cell?.MonitorModel?.MaximizedCell;
            // With no layout, or while another cell of the monitor is maximized, the item does not
            // take a grid position of its own.
            if (layout == null || (maximizedCell.HasValue && maximizedCell.Value != _cell.Index))
            {
                // A cell without a layout stays visible only while no cell is maximized. Every
                // cell other than the maximized one collapses.
                Visibility = layout == null && !maximizedCell.HasValue ? Visibility.Visible : Visibility.Collapsed;
                return;
            }

            Visibility = Visibility.Visible;
            if (maximizedCell.HasValue)
            {
                // This cell has a layout, so the list is never empty and Max cannot throw.
                var laidOut = _cell.MonitorModel.Cells.Where(c => c?.CellLayout != null).ToList();
                CellLayoutPanel.SetRow(this, 0);
                CellLayoutPanel.SetColumn(this, 0);
                // The span reaches the furthest row any laid-out cell covers: rows 0 and 1 with
                // span 1 give RowSpan 2.
                CellLayoutPanel.SetRowSpan(this, laidOut.Max(c => c.CellLayout.Row + c.CellLayout.RowSpan));
                CellLayoutPanel.SetColumnSpan(this, laidOut.Max(c => c.CellLayout.Column + c.CellLayout.ColumnSpan));
            }
            else
            {
                CellLayoutPanel.SetRow(this, layout.Row);
                CellLayoutPanel.SetColumn(this, layout.Column);
                CellLayoutPanel.SetRowSpan(this, layout.RowSpan);
                CellLayoutPanel.SetColumnSpan(this, layout.ColumnSpan);
            }
        }

        private void UpdateSelection()
        {
            _border.BorderBrush = _cell?.IsSelected == true ? SelectedBrush : NormalBrush;
        }

        /// <summary>
        /// Only IsSelected and CellLayout are handled here. A change of the monitor's MaximizedCell
        /// is not raised on the cell, so UpdateLayoutPosition is internal and can be called from
        /// elsewhere.
        /// </summary>
        private void Cell_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MonitorCellModel.IsSelected))
            {
                UpdateSelection();
            }
            else if (e.PropertyName == nameof(MonitorCellModel.CellLayout))
            {
                UpdateLayoutPosition();
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // The item's own data context is its cell; the selector is the wall view's.
            var selector = this.FindVisualParent<MonitorWallDesigner>()?.DataContext as IMonitorWallCellSelector;
            if (selector == null || _cell == null)
            {
                return;
            }

            // The first click of a double-click has already arrived with ClickCount 1 and selected
            // the cell.
            if (e.ClickCount == 2)
            {
                selector.RequestMaximize(_cell.MonitorModel, _cell);
            }
            else
            {
                selector.RequestSelect(_cell.MonitorModel, _cell);
            }
            Focus();
            // Handled stops the click from bubbling to the wall's parents.
            e.Handled = true;
        }
    }
}
