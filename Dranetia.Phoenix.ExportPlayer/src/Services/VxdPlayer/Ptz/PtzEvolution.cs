/*
 * Turns mouse and button input on a video cell into PTZ commands for an immersive view split into
 * two stacked sub-cells by a divider, with Cell1 above Cell2. Button-driven pan, tilt, zoom and
 * stop go through an ImmersivePtzAdapter built once in the constructor. Clicks, drags and wheel
 * zoom each get a fresh operations object from ImmersivePtzOperationsFactory, read the divider
 * position, and dispose the object afterwards. A press records the cursor, and moves with the
 * button held drag from the last cursor to the new one. A release with no move in between turns
 * the click into an absolute position. _moved and _prevCursor carry this state between the
 * handlers, and failures are logged as warnings rather than rethrown.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using Functional.Option;

using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Units;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz
{
    internal class PtzEvolution : PtzBase
    {
        /// <summary>
        /// With a count of one and WaitAsync(0), a move event that arrives while the previous drag
        /// is still awaiting is dropped rather than queued.
        /// </summary>
        private readonly SemaphoreSlim _moveSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Set by any left-button move that gets the semaphore, even when no drag is sent because
        /// the cursor is over Cell1. Cleared on button-up.
        /// </summary>
        private bool _moved;
        private Point _prevCursor;
        private ImmersivePtzAdapter _immersivePtzAdapter;

        public PtzEvolution(IHaveTucsonController haveTucsonController) : base(haveTucsonController)
        {
            // The adapter is used only by PTZ for the button-driven commands; the mouse handlers
            // bypass it.
            _immersivePtzAdapter = new ImmersivePtzAdapter(
                TucsonControllerProvider,
                new Limit(-2, 2, 0), // ABS POSITION: pan -2 to 2, default 0
                new Limit(-2, 2, 0), // ABS POSITION: tilt -2 to 2, default 0
                new ImmersivePtzOperationsFactory(), // IMMERSIVE OPERATION FACTORY
                null, // PRESET PROVIDER
                null // NO LINKED PTZs
                );
        }

        public override void OnMouseLeftButtonDown(Size size, MouseButtonEventArgs e)
        {
            // Stored in the coordinates of the event's target element, the same space later
            // positions are read in.
            _prevCursor = e.MouseDevice.GetPosition(e.MouseDevice.Target);
        }

        public async override void OnMouseLeftButtonUp(Size size, MouseButtonEventArgs e)
        {
            // A release that follows a drag skips the click-to-position step.
            if (!_moved)
            { 
                try
                { 
                    var factory = new ImmersivePtzOperationsFactory();
                    var imPtzOperations = factory.Get(TucsonControllerProvider);
                    if (imPtzOperations != null)
                    {
                        var dividerValuesOption = await imPtzOperations.GetDividerValues();
                        if (dividerValuesOption.HasValue)
                        {
                            var dividerValues = dividerValuesOption.Value;
                            // PercentToCenterOfDivider is a fraction of the cell height. With
                            // height 600 and 0.4, Cell1 is 240 high and Cell2 is 360 high.
                            var sizeOfSubCell1 = size.Height * dividerValues.PercentToCenterOfDivider;
                            var heightOfSubCell1 = sizeOfSubCell1;
                            var heightOfSubCell2 = size.Height - sizeOfSubCell1;

                            // as in "absolute" to the whole cell boundaries
                            var cell_CursorX_AbsPosition = e.MouseDevice.GetPosition(e.MouseDevice.Target);
                            // Normalized to 0..1 of the whole cell so DetermineSubCell can compare
                            // it with the divider fraction.
                            var cell_CursorX_AbsPositionPercentages = new Point(cell_CursorX_AbsPosition.X / size.Width, cell_CursorX_AbsPosition.Y / size.Height);
                            var selectedSubCell = imPtzOperations.DetermineSubCell(cell_CursorX_AbsPositionPercentages, dividerValues);
                            if (selectedSubCell == SubCell.Cell1)
                            {
                                var subCell1_CursorX_AbsPosition_X = cell_CursorX_AbsPosition.X;
                                var subCell1_CursorX_AbsPosition_Y = cell_CursorX_AbsPosition.Y;

                                var subCell1_CursorX_AbsPositionPercentages_X = subCell1_CursorX_AbsPosition_X / size.Width;
                                // Y is divided by Cell1's height, not the whole cell's. In the
                                // example above, a click at Y=120 gives 0.5.
                                var subCell1_CursorX_AbsPositionPercentages_Y = subCell1_CursorX_AbsPosition_Y / heightOfSubCell1;

                                var c2KeyframeData = await imPtzOperations.GetAbsoluteCoordsFromCellCoords(
                                    subCell1_CursorX_AbsPositionPercentages_X,
                                    subCell1_CursorX_AbsPositionPercentages_Y, SubCell.Cell1);
                                if (c2KeyframeData.HasValue)
                                {
                                    // Both branches steer Cell2: the clicked point, converted to
                                    // absolute coordinates for the sub-cell it lies in, is applied
                                    // to Cell2 with Coordinates.IgnoreZoom as the zoom argument.
                                    await imPtzOperations.SetAbsoluteCoords(c2KeyframeData.Value.X, c2KeyframeData.Value.Y, Coordinates.IgnoreZoom, SubCell.Cell2);
                                }
                            }
                            else if (selectedSubCell == SubCell.Cell2)
                            {
                                var subCell2_CursorX_AbsPosition_X = cell_CursorX_AbsPosition.X;
                                // Y is shifted by Cell1's height so Cell2 coordinates start at its
                                // top edge. Continuing the example, Y=420 gives (420-240)/360 =
                                // 0.5.
                                var subCell2_CursorX_AbsPosition_Y = cell_CursorX_AbsPosition.Y - sizeOfSubCell1;

                                var subCell2_CursorX_AbsPositionPercentages_X = subCell2_CursorX_AbsPosition_X / size.Width;
                                var subCell2_CursorX_AbsPositionPercentages_Y = subCell2_CursorX_AbsPosition_Y / heightOfSubCell2;

                                var c2KeyframeData = await imPtzOperations.GetAbsoluteCoordsFromCellCoords(
                                    subCell2_CursorX_AbsPositionPercentages_X,
                                    subCell2_CursorX_AbsPositionPercentages_Y, SubCell.Cell2);
                                if (c2KeyframeData.HasValue)
                                {
                                    await imPtzOperations.SetAbsoluteCoords(c2KeyframeData.Value.X, c2KeyframeData.Value.Y, Coordinates.IgnoreZoom, SubCell.Cell2);
                                }
                            }
                        }

                        imPtzOperations.Dispose();
                    }
                }
                catch (Exception exception)
                {
                    Log.WarnException(exception);
                }
            }
            
            // The reset runs whether the click path ran, was skipped or failed, so the next press
            // starts fresh.
            _moved = false;
            _prevCursor = new Point();
        }

        public async override void OnMouseMove(Size size,  MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A zero timeout returns false at once if a previous move still holds the
                // semaphore.
                if (await _moveSemaphore.WaitAsync(0))
                {
                    _moved = true;

                    try
                    {
                        Point cursor = e.MouseDevice.GetPosition(e.MouseDevice.Target);

                        var factory = new ImmersivePtzOperationsFactory();
                        var imPtzOperations = factory.Get(TucsonControllerProvider);
                        if (imPtzOperations != null)
                        {
                            var cursorCoordinates1 = new Point(cursor.X / size.Width, cursor.Y / size.Height);
                            var dividerValuesOption = await imPtzOperations.GetDividerValues();
                            // A drag is sent only when the current cursor lies in Cell2. Moves
                            // over Cell1 still update _prevCursor below.
                            if (dividerValuesOption.HasValue && imPtzOperations.DetermineSubCell(cursorCoordinates1, dividerValuesOption.Value) == SubCell.Cell2)
                            {
                                // Unlike the click path, both drag points are normalized to the
                                // whole cell, not to a sub-cell.
                                var drag1X = _prevCursor.X / size.Width;
                                var drag1Y = _prevCursor.Y / size.Height;

                                var drag2X = cursor.X / size.Width;
                                var drag2Y = cursor.Y / size.Height;

                                var dragPoint1 = new Point(drag1X, drag1Y);
                                var dragPoint2 = new Point(drag2X, drag2Y);

                                await imPtzOperations.Drag(dragPoint1, dragPoint2, true);

                            }

                            imPtzOperations.Dispose();
                        }

                        // Updated after each handled move, so the next drag starts from this
                        // point. It is not updated when an exception is thrown above.
                        _prevCursor = cursor;
                    }
                    catch (Exception exception)
                    {
                        Log.WarnException(exception);
                    }

                    // The catch swallows exceptions, so this release is reached after every pass
                    // that acquired the semaphore.
                    _moveSemaphore.Release();
                }
            }
        }

        public override void OnMouseWheel(Size size, MouseWheelEventArgs e)
        {
            // Only the sign matters: a positive delta zooms in, and zero or a negative delta zooms
            // out.
            ZoomDiscrete(e.Delta > 0);
        }

        /// <summary>
        /// async void, so callers return at once and do not wait for the zoom. Errors are logged
        /// here, not passed back to the caller.
        /// </summary>
        async void ZoomDiscrete (bool zoomIn)
        {
            try
            {
            var factory = new ImmersivePtzOperationsFactory();
            var imPtzOperations = factory.Get(TucsonControllerProvider);
            if (imPtzOperations != null)
            {
                var dividerValuesOption = await imPtzOperations.GetDividerValues();
                if (dividerValuesOption.HasValue)
                {
                    var dividerValues = dividerValuesOption.Value;
                    // The zoom point is the centre of Cell2 in whole-cell fractions. For a divider
                    // at 0.4, cell2Height is 0.6 and the point is (0.5, 0.7).
                    var cell2Height = 1.0 - dividerValues.PercentToCenterOfDivider;

                    var zoomPoint = new Point(
                        0.5,
                        dividerValues.PercentToCenterOfDivider + cell2Height / 2
                    );

                    if (zoomIn)
                    {
                        await imPtzOperations.ZoomInOnPoint(zoomPoint);
                    }
                    else
                    {
                        await imPtzOperations.ZoomOutOnPoint(zoomPoint);
                    }
                }

                imPtzOperations.Dispose();
            }
            }
            catch (Exception exception)
            {
                Log.WarnException(exception);
            }
        }

        void PTZ(int? pan = null, int? tilt = null, int? zoom = null)
        {
            // Started through RunAsync and not awaited, so the button handlers return immediately.
            _immersivePtzAdapter.PTZ(pan, tilt, zoom).RunAsync();
        }

        public override void PanLeft()
        {
            // Pan, tilt and zoom take unit directions: +1 or -1 on one axis, with the other axes
            // left null.
            PTZ(pan: -1);
        }
        public override void PanRight()
        {
            PTZ(pan: 1);
        }
        public override void TiltDown()
        {
            PTZ(tilt: -1);
        }
        public override void TiltUp()
        {
            PTZ(tilt: 1);
        }
        /// <summary>
        /// Continuous zoom goes through the adapter. Discrete zoom takes one step about the centre
        /// of Cell2 through ZoomDiscrete.
        /// </summary>
        public override void ZoomIn(bool continuous = true)
        {
            if (continuous)
                PTZ(zoom: 1);
            else
                ZoomDiscrete(true);
        }
        public override void ZoomOut(bool continuous = true)
        {
            if (continuous)
                PTZ(zoom: -1);
            else
                ZoomDiscrete(false);
        }
        public override void Stop()
        {
            // Sends zero on all three axes instead of leaving any axis null.
            PTZ(0, 0, 0);
        }
    }
}
