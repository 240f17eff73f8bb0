/*
 * Builds a static table, filled once, that maps each of the sixteen compass PtzDirection values
 * plus NONE to a mouse cursor, so callers can pick a cursor for a direction. The static
 * constructor fills the table from DrawingImage resources of the running Application before the
 * first lookup, so Application.Current must exist by then. NONE maps to the standard arrow.
 * Lookups use the dictionary indexer, so every direction a caller passes must have an entry.
 */
using Dranetia.Phoenix.Common.Util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse
{
    public static class PtzMouseCursorHelper
    {
        /// <summary>
        /// Written only while the static constructor runs and only read after that.
        /// </summary>
        private static readonly Dictionary<PtzDirection, Cursor> _directionCursors;

        static PtzMouseCursorHelper()
        {
            _directionCursors = new Dictionary<PtzDirection, Cursor>();
            LoadDirectionCursors();
        }

        /// <summary>
        /// FindResource fails on a missing key, so every key here must exist in application
        /// resources. A resource of another type becomes null through the as cast. Each image goes
        /// to CursorHelper.CreateCursor with two integers specific to its direction.
        /// </summary>
        private static void LoadDirectionCursors()
        {
            var cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragEImage") as DrawingImage;
            var cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 22, 9);
            _directionCursors.Add(PtzDirection.E, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragEneImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 22, 4);
            _directionCursors.Add(PtzDirection.ENE, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragNeImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 19, 1);
            _directionCursors.Add(PtzDirection.NE, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragNneImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 12, 1);
            _directionCursors.Add(PtzDirection.NNE, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragNImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 9, 1);
            _directionCursors.Add(PtzDirection.N, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragNnwImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 5, 1);
            _directionCursors.Add(PtzDirection.NNW, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragNwImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 0, 0);
            _directionCursors.Add(PtzDirection.NW, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragWnwImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 1, 4);
            _directionCursors.Add(PtzDirection.WNW, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragWImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 0, 9);
            _directionCursors.Add(PtzDirection.W, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragWswImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 1, 13);
            _directionCursors.Add(PtzDirection.WSW, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragSwImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 1, 18);
            _directionCursors.Add(PtzDirection.SW, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragSswImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 5, 21);
            _directionCursors.Add(PtzDirection.SSW, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragSImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 9, 22);
            _directionCursors.Add(PtzDirection.S, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragSseImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 12, 22);
            _directionCursors.Add(PtzDirection.SSE, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragSeImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 19, 19);
            _directionCursors.Add(PtzDirection.SE, cursor);

            cursorImageSourceResourceValue = Application.Current.FindResource("CursorDragEseImage") as DrawingImage;
            cursor = CursorHelper.CreateCursor(cursorImageSourceResourceValue, 22, 12);
            _directionCursors.Add(PtzDirection.ESE, cursor);

            // NONE, which PtzMouseHelper.GetDirectionForAngle returns when no sector matches, uses
            // the system arrow.
            _directionCursors.Add(PtzDirection.NONE, Cursors.Arrow);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a direction with no entry; the sixteen compass points
        /// and NONE all have one.
        /// </summary>
        public static Cursor GetCursorForMousePtzBasedOnDirection(PtzDirection direction)
        {
            return _directionCursors[direction];
        }
    }
}
