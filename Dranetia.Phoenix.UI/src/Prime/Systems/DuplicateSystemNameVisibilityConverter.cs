/*
 * A multi-binding converter that shows a marker when some other system in a list has the same name
 * as the bound system. values[0] is the system and values[1] is the list. It returns
 * Visibility.Visible on a match and Collapsed otherwise. Any exception from unexpected inputs is
 * logged and treated as no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;


namespace Dranetia.Phoenix.UI.Prime.Systems
{
    public class DuplicateSystemNameVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var system = values[0] as SystemModel;
                var systemList = values[1] as IList<SystemModel>;
                // ReferenceEquals skips the system's own entry, so it never counts as its own
                // duplicate. string.Equals compares names ordinally and case-sensitively. A null
                // system throws on system.Name and ends in Collapsed through the catch.
                if (systemList != null &&
                    systemList.Any(sys => !ReferenceEquals(sys, system) && string.Equals(sys.Name, system.Name)))
                {
                    Log.Debug($"Duplicate: {system.Name} {system.Address}");
                    return Visibility.Visible;
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
