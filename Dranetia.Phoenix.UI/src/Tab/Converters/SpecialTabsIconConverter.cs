/*
 * Picks the small icon shown on a tab from two bound values: the tab's definition model and
 * whether the tab is active. Each tab kind has an active and an inactive image, and these are
 * looked up in the application resources and frozen when a converter instance is created. Convert
 * first checks the tab type. Only Normal tabs look further, at their mode and then at their scope.
 * Any combination that is not handled yields null, so no icon is shown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    /// <summary>
    /// This class will give us back an appropriate icon for the tab object based on the tab's type, scope and mode AND whether the tab is active
    /// </summary>
    public class SpecialTabsIconConverter : IMultiValueConverter
    {
        /// <summary>
        /// Looks the key up in the application resource dictionary and freezes the image when WPF
        /// allows it, so the frozen image can be shared by every tab and no longer needs change
        /// tracking.
        /// </summary>
        private static ImageSource GetIcon(string key)
        {
            var source = Application.Current.Resources[key] as ImageSource;
            if (source.CanFreeze)
            {
                source.Freeze();
            }
            return source;
        }

        /// <summary>
        /// The active icons. Each converter instance resolves these when it is constructed, so the
        /// application resources must already be loaded when the converter is created from XAML.
        /// </summary>
        private ImageSource GlobalIcon { get; set; } = GetIcon("Public12x12StatusAImage");
        private ImageSource InvestigationIcon { get; set; } = GetIcon("Lookback12x14WarnAImage");
        private ImageSource CollaborativeIcon { get; set; } = GetIcon("CollabTab12x12Mode3AImage");
        private ImageSource SequenceIcon { get; set; } = GetIcon("Sequence12x12StatusAImage");

        /// <summary>
        /// The inactive counterparts are used when the second bound value is false.
        /// </summary>
        private ImageSource InactiveGlobalIcon { get; set; } = GetIcon("Public12x12StatusB1Image");
        private ImageSource InactiveInvestigationIcon { get; set; } = GetIcon("Lookback12x14WarnB1Image");
        private ImageSource InactiveCollaborativeIcon { get; set; } = GetIcon("CollabTab12x12StatusMode3B1Image");
        private ImageSource InactiveSequenceIcon { get; set; } = GetIcon("Sequence12x12StatusB1Image");

        /// <summary>
        /// Icons for Normal tabs whose mode is an alarm sequence.
        /// </summary>
        private ImageSource AlarmSequenceIcon { get; set; } = GetIcon("Watch14x12AlertAImage");
        private ImageSource InactiveAlarmSequenceIcon { get; set; } = GetIcon("Watch14x12AlertB1Image");

        private ImageSource MonitorWallIcon { get; set; } = GetIcon("Monwall14x14ActiveC1Image");
        private ImageSource InactiveMonitorWallIcon { get; set; } = GetIcon("Monwall14x14B1Image");

        private ImageSource TrafficXpertIcon { get; set; } = GetIcon("TxLogo12x14Mode6C1Image");
        private ImageSource InactiveTrafficXpertIcon { get; set; } = GetIcon("TxLogo12x14Mode6B1Image");

        /// <summary>
        /// values[0] must be the TabDefinitionModel and values[1] the active flag; any extra values
        /// are ignored.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // First, let's do some basic sanity checks on our incoming object

            if (values == null || values.Length < 2 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                // An unresolved binding leaves the current icon in place instead of clearing it.
                return Binding.DoNothing;
            }
            // Values that are set but have the wrong type clear the icon.
            if (!(values[0] is TabDefinitionModel) || !(values[1] is bool))
            {
                return null;
            }

            TabDefinitionModel tabModel = (TabDefinitionModel)values[0];
            bool active = (bool)values[1];
            TabScope tabScope = tabModel.TabScope;

            // Investigation tabs get their icon whatever their mode or scope.
            if (tabModel.TabType == TabType.Investigation)
            {
                if (!active)
                {
                    return InactiveInvestigationIcon;
                }
                else
                {
                    return InvestigationIcon;
                }
            }

            // For Normal tabs the mode is checked before the scope, so a sequence tab that is also
            // Global shows the sequence icon.
            if (tabModel.TabType == TabType.Normal)
            {
                // The alarm-sequence test runs before the plain sequence test, so a mode object
                // that passes both type tests gets the alarm icon.
                if (tabModel.TabMode is TabMode.AlarmSequenceTabModeModel)
                {
                    if (!active)
                    {
                        return InactiveAlarmSequenceIcon;
                    }
                    else
                    {
                        return AlarmSequenceIcon;
                    }
                }

                if (tabModel.TabMode is TabMode.SequenceTabModeModel)
                {
                    if (!active)
                    {
                        return InactiveSequenceIcon;
                    }
                    else
                    {
                        return SequenceIcon;
                    }
                }

                // Example: a Normal, Collaborative, inactive tab with neither sequence mode
                // returns InactiveCollaborativeIcon.
                switch (tabScope)
                {
                    case TabScope.Global:
                        if (!active)
                        {
                            return InactiveGlobalIcon;
                        }
                        else
                        {
                            return GlobalIcon;
                        }
                    case TabScope.Collaborative:
                        if (!active)
                        {
                            return InactiveCollaborativeIcon;
                        }
                        else
                        {
                            return CollaborativeIcon;
                        }
                    // Other scopes, such as OtherUser, get no icon on a Normal tab.
                    default:
                        return null;
                }
            }

            if (tabModel.TabType == TabType.MonitorWall)
            {
                if (!active)
                {
                    return InactiveMonitorWallIcon;
                }
                else
                {
                    return MonitorWallIcon;
                }
            }

            if (tabModel.TabType == TabType.TrafficXpert)
            {
                if (!active)
                {
                    return InactiveTrafficXpertIcon;
                }
                else
                {
                    return TrafficXpertIcon;
                }
            }

            // Tab types that are not listed above get no icon.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
