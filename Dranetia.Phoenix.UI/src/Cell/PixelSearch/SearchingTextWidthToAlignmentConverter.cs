/*
 * Converter that centers text once its measured width exceeds a threshold passed as the parameter,
 * and otherwise aligns it left.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
	public class SearchingTextWidthToAlignmentConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Both value and parameter must be boxed doubles; an equal width stays Left.
			var textWidth = (double)value;
			var startTextCenter = (double)parameter;

			return textWidth > startTextCenter ? HorizontalAlignment.Center : HorizontalAlignment.Left;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
