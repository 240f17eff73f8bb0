/*
 * Exposes the immersive view's split into sub-cells to the PTZ layer. Divider size and position
 * are read from and written to the immersive operations, and hit tests ask the operations which
 * sub-cell a point falls in.
 */
using System;
using System.Windows;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    public class ImmersiveSplitCellComponent: PtzComponentBase, ISplitCellComponent
    {
        private readonly IImmersivePtzOperations _operations;

        public ImmersiveSplitCellComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, IHaveTucsonController tucsonControllerSource,
            ImmersivePtzOperationsFactory operationsFactory, bool initializeLayout, CellLayout cellLayout) : base(ptzAdapterProvider, cellId)
        {
            _operations = operationsFactory.Get(tucsonControllerSource);

            // The layout request is started but not awaited, so the constructor can return before
            // the layout is applied.
            if (initializeLayout)
            {
                _operations.SetCellLayout(cellLayout);
            }
        }

        public double DividerHeight => _operations.CurrentDividerValues.PercentHeightOfDivider;
        public double DividerPosition
        {
            get => _operations.CurrentDividerValues.PercentToCenterOfDivider;
            set => _operations.SetDividerPosition(value);
        }

        public bool IsPointOnDivider(Point cellPoint)
        {
            return _operations.DetermineSubCell(cellPoint) == SubCell.Divider;
        }

        /// <summary>
        /// Positions and divider height are fractions of the view height. At 0 or 1 the full height
        /// is returned; otherwise the part below the divider's bottom edge is returned. For
        /// example, position 0.6, divider 0.02 and height 500 give a bottom of 0.61 and 500 − 305 =
        /// 195.
        /// </summary>
        public double GetHeightOfBottomSubCell(Size totalViewSize)
        {
            double height;

            if (DividerPosition == 0 || DividerPosition == 1)
            {
                height = totalViewSize.Height;
            }
            else
            {
                var bottomOfDivider = DividerPosition + DividerHeight / 2;
                height = totalViewSize.Height - bottomOfDivider * totalViewSize.Height;
            }

            return height;
        }

        public bool IsPointInPtzableView(Point cellPoint)
        {
            return _operations.DetermineSubCell(cellPoint) == SubCell.PtzableView;
        }
    }
}
