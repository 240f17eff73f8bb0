/*
 * Formats a bookmark's data source name for display by wrapping it in square brackets, using the
 * localized not-found text when the value is null or renders as empty; converting back is
 * unsupported.
 */
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
	public class EditBookmarkDataSourceNameConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var displayString = value?.ToString();
			if(string.IsNullOrEmpty(displayString))
			{
				displayString = PhoenixStrings.BookmarkSourceNotFound;
			}
			return "[" + displayString + "]";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
