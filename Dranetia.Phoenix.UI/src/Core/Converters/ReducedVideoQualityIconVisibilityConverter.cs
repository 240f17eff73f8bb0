/*
 * Decides whether to show a reduced-quality video icon for either one data interface or a list of
 * them. A single interface shows the icon when its protocol is WebRTC. A list is tested against
 * the desired protocol of the login configuration's current site. Any other value, or null, takes
 * the Visibility passed as parameter, or Collapsed by default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class ReducedVideoQualityIconVisibilityConverter : IValueConverter {
        /// <summary>
        /// Resolved once when the type is first used and shared by all instances. The
        /// null-conditional chain below copes with it being null.
        /// </summary>
        private static readonly ILoginManager _loginManager = CommonViewModelLocator.Resolve<ILoginManager>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var hiddenVis = Visibility.Collapsed;
            if (parameter is Visibility) {
                hiddenVis = (Visibility) parameter;
            }

            var visible = false;
            if (value != null) {
                // The list test comes first, so a value matching both types follows the list rule.
                if (value is IList<ISerDataInterface>) {
                    visible = ConvertToIsVisible(value as IList<ISerDataInterface>);
                } else if (value is ISerDataInterface) {
                    visible = ConvertToIsVisible(value as ISerDataInterface);
                }
            }

            return visible ? Visibility.Visible : hiddenVis;
        }

        /// <summary>
        /// A single interface ignores the site's desired protocol; its own protocol being WebRTC is
        /// all that decides.
        /// </summary>
        private bool ConvertToIsVisible(ISerDataInterface serDataInterface) {
            if (serDataInterface != null) {
                if (serDataInterface.Protocol == StreamProtocol.WebRTC) {
                    return true;
                }

                return false;
            }

            return false;
        }

        private bool ConvertToIsVisible(IList<ISerDataInterface> serDataInterfaces) {
            if (serDataInterfaces != null && serDataInterfaces.Count > 0) {
                // Read from the current site on every conversion, not cached. A null anywhere in
                // the chain gives null, so the RTSP rule below applies.
                var desiredProtocol = _loginManager?.ConfigurationModel?.CurrentSite?.GetDesiredProtocol();
                if (desiredProtocol == ProtocolType.Webrtc) {
                    return serDataInterfaces.Any(di => di.Protocol == StreamProtocol.WebRTC);
                }
                // we have datasources that support both RTSP and HTTP based protocols, and we may break up a datasource into two datasources
                var rtspBased = false;
                var nonRtspBased = false;
                foreach (var di in serDataInterfaces) {
                    if (di.Protocol == StreamProtocol.Rtsp) {
                        rtspBased = true;
                        break;
                    }

                    if (di.Protocol == StreamProtocol.WebRTC) {
                        nonRtspBased = true;
                    }
                }

                if (rtspBased) {
                    return false;
                }

                return nonRtspBased;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
