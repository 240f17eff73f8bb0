/*
 * Builds a multi-line tooltip from an EventAlertModel. It holds the caption, local time, source
 * name, device IP and type, and user, followed by one line for each event property. Each part is
 * added only when it has a value. The text is trimmed at the end so no trailing line break
 * remains. A null value or any other object type gives null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.EventViewer.Utilities;
using Dranetia.Phoenix.UI.Alerts.Models;

namespace Dranetia.Phoenix.UI.Alerts.Converters
{
    public class AlertPropertiesToToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Only EventAlertModel instances produce text; any other type falls through to the
                // null result.
                var alertModel = value as EventAlertModel;
                if (alertModel != null)
                {
                    var msgStr = new StringBuilder();
                    if (!string.IsNullOrEmpty(alertModel.Caption))
                    {
                        msgStr.AppendLine(alertModel.Caption);
                    }
                    // An unset timestamp (DateTime's default) is left out of the tooltip rather
                    // than shown as the minimum date.
                    if (alertModel.Timestamp != default(DateTime))
                        msgStr.AppendLine(alertModel.Timestamp.ToLocalTime().ToGeneralLongTimeString());
                    if (!string.IsNullOrEmpty(alertModel.Source))
                    {
                        msgStr.AppendLine(string.Format(PhoenixStrings.EventViewerItemDetailsNameLabel, alertModel.Source));
                    }
                    if (!string.IsNullOrEmpty(alertModel.SerEvent?.EmbeddedDevice?.Ip))
                    {
                        msgStr.AppendLine(string.Format(PhoenixStrings.EventViewerItemDetailsIPLabel, alertModel.SerEvent.EmbeddedDevice.Ip));
                    }
                    // With the null-conditional chain, a missing event or embedded device makes
                    // the whole expression null, so the device type line is skipped.
                    if (!string.IsNullOrEmpty(alertModel.SerEvent?.EmbeddedDevice?.DeviceType.ToString()))
                    {
                        msgStr.AppendLine(string.Format(PhoenixStrings.EventViewerItemDetailsDeviceTypeLabel, alertModel.SerEvent.EmbeddedDevice.DeviceType));
                    }
                    if (!string.IsNullOrEmpty(alertModel.FriendlySourceUser))
                    {
                        msgStr.AppendLine(string.Format(PhoenixStrings.EventViewerItemDetailsUserNameLabel, alertModel.FriendlySourceUser));
                    }
                    if (alertModel.SerEvent?.Properties != null)
                    {
                        foreach (KeyValuePair<string, object> kvp in alertModel.SerEvent.Properties)
                        {
                            // Properties are skipped when the key is empty, the value is null, the
                            // value text is wrapped in braces, or the key is export_clips.
                            if (!string.IsNullOrEmpty(kvp.Key) && kvp.Value != null && !IsJson(kvp.Value.ToString()) && !IsExportClipList(kvp.Key))
                            {
                                // The key becomes the label text and the value is reformatted with
                                // the same helper, then trailing whitespace is cut so each line
                                // ends cleanly.
                                string labelKey = Utils.PrepLabel(Utils.GetCamelCaseName(kvp.Key));
                                string labelValue = Utils.GetCamelCaseName(kvp.Value.ToString()).TrimEnd();
                                msgStr.AppendLine(labelKey + " " + labelValue);
                            }
                        }
                    }
                    // Every AppendLine leaves a newline after its line, so TrimEnd removes the one
                    // after the last line.
                    return msgStr.ToString().TrimEnd();
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only checks for surrounding braces after trimming. For example, " {a:1} " counts as
        /// JSON, but "[1,2]" does not.
        /// </summary>
        private static bool IsJson(string value)
        {
            value = value.Trim();
            return (value.StartsWith("{") && value.EndsWith("}"));
        }

        private static bool IsExportClipList(string value)
        {
            // Equals is an exact, case-sensitive match, so "Export_Clips" is not filtered out.
            return value.Equals("export_clips");
        }
    }
}
