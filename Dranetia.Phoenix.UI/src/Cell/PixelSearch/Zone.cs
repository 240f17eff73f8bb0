/*
 * Selectable cell of a square grid, identified by row and column, with change notification on each
 * property.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Dranetia.Phoenix.Common;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
	[DebuggerDisplay("({_row},{_column}): IsSelected={_isSelected}")]
	public class Zone : NotifyPropertyChangedBase
	{
	    public int _row;
	    public int _column;
	    public bool _isSelected;

		public Zone(int row, int column)
		{
			Row = row;
			Column = column;
		}

	    public int Row
	    {
	        get => _row;
		    set => Set(ref _row, value);
	    }

	    public int Column
	    {
	        get => _column;
		    set => Set(ref _column, value);
	    }

	    public bool IsSelected
	    {
	        get => _isSelected;
		    set => Set(ref _isSelected, value);
	    }

		/// <summary>
		/// Yields zones lazily in row-major order, e.g. size 2 gives (0,0), (0,1), (1,0), (1,1);
		/// zero or negative yields nothing, and each enumeration creates new Zone instances.
		/// </summary>
		public static IEnumerable<Zone> BuildForSquareGrid(int gridSize)
		{
			for (var row = 0; row < gridSize; row++)
			{
				for (var column = 0; column < gridSize; column++)
				{
					yield return new Zone(row, column);
				}
			}
		}
	}
}
