/*
 * Maps a tab definition to a display label: fixed strings for investigation and monitor wall tabs,
 * and, for workspace tabs, a resource string looked up from the layout ID.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabLayoutToUserFriendlyLabelConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TabDefinitionModel tabDefinition = value as TabDefinitionModel;

            // Any value that is not a TabDefinitionModel, and any other tab type, falls through to
            // Binding.DoNothing, which leaves the target's current value in place.
            if (tabDefinition != null)
            {
                switch (tabDefinition.TabType)
                {
                    case TabType.Investigation:
                        return PhoenixStrings.Investigation;
                    case TabType.MonitorWall:
                        return PhoenixStrings.MonitorWallLabel;
                    case TabType.Workspace:
                        string layoutId = tabDefinition.Layout?.ID;

                        if (layoutId.HasValue())
                        {
                            // Builds the resource name from the ID; a layout ID of "Quad" looks up
                            // "TabLayoutQuadLabel" in the current PhoenixStrings culture.
                            string resName = "TabLayout" + layoutId + "Label";

                            try
                            {
                                string friendlyLabel =
                                    PhoenixStrings.ResourceManager.GetString(resName, PhoenixStrings.Culture);

                                // When HasValue rejects the string, control reaches the break and
                                // returns DoNothing.
                                if (friendlyLabel.HasValue())
                                {
                                    return friendlyLabel;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed lookup is only logged at debug level and then falls
                                // through to DoNothing, like a missing string.
                                Log.DebugException("Could not retrieve resource string", ex);
                            }
                        }
                        break;
                }
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
