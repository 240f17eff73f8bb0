/*
 * Builds a tab window title from a tab view model and its dock position, adding the video expert
 * title on the side that matches the dock position.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    /// <summary>
    /// Converts multi values into a string value that is intended to be used as the tab window's title.
    /// </summary>
    public class TabWindowTitleMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int index = 0;
            TabViewModelBase viewModel = values.ExtractValue(index++, (TabViewModelBase)null);
            // Middle is the default given to ExtractValue, so a missing dock position yields the
            // plain display name.
            PrimeDockPosition dockPosition = values.ExtractValue(index++, PrimeDockPosition.Middle);

            if (viewModel != null)
            {
                switch (dockPosition)
                {
                    // With a display name of "Cameras", Middle gives "Cameras"; Right puts the
                    // video expert title first and Left puts it after, joined by " - ".
                    case PrimeDockPosition.Middle:
                        return viewModel.DisplayName;
                    case PrimeDockPosition.Right:
                        return string.Format("{0} - {1}", PhoenixStrings.VideoExpertTitle, viewModel.DisplayName);
                    case PrimeDockPosition.Left:
                        return string.Format("{0} - {1}", viewModel.DisplayName, PhoenixStrings.VideoExpertTitle);
                    default:
                        Log.Debug("Unknown PrimeDockPosition");
                        break;
                }
            }

            // A null view model or an unknown position returns Binding.DoNothing, keeping the
            // current title.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
