using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Services.PixelSearch;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
	/// <summary>
	/// Determines visibility or ⚠️ No Events message depending
	/// on what state the OperationStatus is in and if there are any events.
	/// </summary>
	public class PixelSearchResultsVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Anything that is not a PixelSearchOperation, null included, collapses both variants,
			// whatever Inverted says.
			var operation = value as PixelSearchOperation;
			if ((operation is null))
			{
                return Visibility.Collapsed;
			}

			// Only a completed search with zero clips counts as empty; a running search with no
			// clips yet does not.
			if (operation.Status == OperationStatus.Completed && !operation.Clips.Any())
			{
				return Inverted ? Visibility.Collapsed : Visibility.Visible;
			}

			return Inverted ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// When true, the result is swapped, so one converter can drive both the message and the
		/// results list.
		/// </summary>
		public bool Inverted { get; set; }
	}
}
