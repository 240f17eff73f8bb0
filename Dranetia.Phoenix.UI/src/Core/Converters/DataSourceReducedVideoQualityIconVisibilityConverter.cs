/*
 * Decides whether to show a reduced-quality video icon for a data source. Convert finds the site
 * the source belongs to in the login configuration, reads that site's desired protocol, and tests
 * the source's data interfaces against it. The icon shows only for sources with a WebRTC
 * interface. Otherwise it takes the Visibility passed as parameter, or Collapsed by default, and
 * the same applies to a value that is not an ISerDataSource.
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
    public class DataSourceReducedVideoQualityIconVisibilityConverter : IValueConverter {
        /// <summary>
        /// Resolved once, when the type is first used, and shared by all instances; the
        /// null-conditional chain below copes with it being null.
        /// </summary>
        private static readonly ILoginManager _loginManager = CommonViewModelLocator.Resolve<ILoginManager>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var hiddenVis = Visibility.Collapsed;
            if (parameter is Visibility) {
                hiddenVis = (Visibility)parameter;
            }

            var visible = false;
            var dataSource = value as ISerDataSource;
            if (dataSource != null) {
                ProtocolType? desiredProtocol = GetDesiredProtocolForDataSource(dataSource);
                visible = ConvertToIsVisible(dataSource.DataInterfaces, desiredProtocol);
            }

            return visible ? Visibility.Visible : hiddenVis;
        }

        /// <summary>
        /// Matches the source's SystemName against each site's ServerAlias. An empty name or no
        /// matching site gives null, which the visibility test treats like any protocol other than
        /// WebRTC.
        /// </summary>
        private ProtocolType? GetDesiredProtocolForDataSource(ISerDataSource dataSource) {
            var siteName = dataSource.SystemName;
            if (string.IsNullOrEmpty(siteName)) {
                return null;
            }
            var siteConfig = _loginManager?.ConfigurationModel?.Sites?.FirstOrDefault(sys => sys.ServerAlias == siteName);
            if (siteConfig is null) {
                return null;
            }
            return siteConfig.GetDesiredProtocol();
        }

        /// <summary>
        /// When WebRTC is desired, any WebRTC interface shows the icon. Otherwise a single RTSP
        /// interface anywhere in the list hides it, even one after a WebRTC entry. Example:
        /// [WebRTC, Rtsp] gives false and [WebRTC] gives true. An empty or null list gives false.
        /// </summary>
        private bool ConvertToIsVisible(IList<ISerDataInterface> serDataInterfaces, ProtocolType? desiredProtocol) {
            if (serDataInterfaces != null && serDataInterfaces.Count > 0) {
                if (desiredProtocol == ProtocolType.Webrtc) {
                    return serDataInterfaces.Any(di => di.Protocol == StreamProtocol.WebRTC);
                }
                //we have datasources that support both RTSP and HTTP based protocols, and we may break up a datasource into two datasources
                var rtspBased = false;
                var nonRtspBased = false;

                // The loop breaks at the first RTSP entry, because rtspBased alone then decides
                // the result.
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
