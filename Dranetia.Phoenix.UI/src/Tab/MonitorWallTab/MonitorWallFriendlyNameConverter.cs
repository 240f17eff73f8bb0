/*
 * Produces a monitor wall's display name, both for one-way WPF bindings and for direct callers
 * through the static GetFriendlyName.
 */
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    public class MonitorWallFriendlyNameConverter : IValueConverter
    {
        /// <summary>
        /// Resolved from the service locator once, when the class is first initialized, so the
        /// locator must be configured before then.
        /// </summary>
        private static readonly ILoginManager _loginManager = ServiceLocator.Current.GetInstance<ILoginManager>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            MonitorWallModel monitorWall = value as MonitorWallModel;
            if (monitorWall == null)
            {
                // Leaves the bound target unchanged for null or non-wall values.
                return Binding.DoNothing;
            }

            return GetFriendlyName(monitorWall);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Name wins over Id, and if neither has a value the result starts empty. Example: Name
        /// "Lobby" with SystemName "North" gives "Lobby / North" when multiple sites are on, and
        /// "Lobby" otherwise.
        /// </summary>
        public static string GetFriendlyName(MonitorWallModel monitorWall)
        {
            string result = String.Empty;

            if (monitorWall.Name.HasValue())
            {
                result = monitorWall.Name;
            }
            else if (monitorWall.Id.HasValue())
            {
                result = monitorWall.Id;
            }

            if (_loginManager.ConfigurationModel.UseMultipleSites)
            {
                return result + " / " + monitorWall.SystemName;
            }

            return result;
        }
    }
}
