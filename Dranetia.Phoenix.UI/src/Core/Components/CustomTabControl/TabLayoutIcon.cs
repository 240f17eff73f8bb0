/*
 * Turns a foreground brush into image resource key names, one per tab layout kind, for a template
 * to look up. A change to IconSize or IconForeground reruns UpdateImageKeys. That method asks a
 * ColorStepHelper for a key matching the brush and a color code taken from that key, then writes
 * four key strings sharing that code. When the foreground is null, the size is not positive or
 * either lookup yields no value, all four keys are reset to null instead. The Icon brush is a
 * separate property this class never writes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Tab;

namespace Dranetia.Phoenix.UI.Core.Components.CustomTabControl
{
    /// <summary>
    /// Tab Icon for the Tab Control Drop Down
    /// Update the Layout Type to show the proper image.
    /// This control was created so we could specify the brushes in the theming without messing up the entire theme.
    /// </summary>
    public class TabLayoutIcon : Control
    {
        /// <summary>
        /// One helper per control, used only by UpdateImageKeys to map the foreground brush to a
        /// color code.
        /// </summary>
        private readonly ColorStepHelper _colorStepHelper = new ColorStepHelper();

        /// <summary>
        /// Gets or sets IconSize.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(
            "IconSize", typeof(double), typeof(TabLayoutIcon),
            new FrameworkPropertyMetadata(0d, IconSizePropertyChanged));

        static void IconSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as TabLayoutIcon)?.UpdateImageKeys();
        }

        /// <summary>
        /// Only its sign matters to key building: any value above zero allows keys, while the pixel
        /// sizes inside the key names are fixed text.
        /// </summary>
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets IconForeground.
        /// </summary>
        public static readonly DependencyProperty IconForegroundProperty = DependencyProperty.Register(
            "IconForeground", typeof(Brush), typeof(TabLayoutIcon),
            new FrameworkPropertyMetadata(null, IconForegroundPropertyChanged));
        static void IconForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as TabLayoutIcon)?.UpdateImageKeys();
        }

        /// <summary>
        /// Only a SolidColorBrush reaches the helper as a brush; another brush type is passed on as
        /// null by the as-cast, yet still passes the null check on IconForeground.
        /// </summary>
        public Brush IconForeground
        {
            get => (Brush)GetValue(IconForegroundProperty);
            set => SetValue(IconForegroundProperty, value);
        }

        /// <summary>
        /// The four key properties are outputs: each size or foreground change overwrites them, so
        /// a value set from outside lasts only until the next change.
        /// </summary>
        public static readonly DependencyProperty InvestigationImageKeyProperty = DependencyProperty.Register(
            "InvestigationImageKey", typeof(string), typeof(TabLayoutIcon), new FrameworkPropertyMetadata((object)null));
        public string InvestigationImageKey {
            get => (string)GetValue(InvestigationImageKeyProperty);
            set => SetValue(InvestigationImageKeyProperty, value);
        }

        public static readonly DependencyProperty WorkspaceImageKeyProperty = DependencyProperty.Register(
            "WorkspaceImageKey", typeof(string), typeof(TabLayoutIcon), new FrameworkPropertyMetadata((object)null));
        public string WorkspaceImageKey {
            get => (string)GetValue(WorkspaceImageKeyProperty);
            set => SetValue(WorkspaceImageKeyProperty, value);
        }

        public static readonly DependencyProperty MonitorWallImageKeyProperty = DependencyProperty.Register(
            "MonitorWallImageKey", typeof(string), typeof(TabLayoutIcon), new FrameworkPropertyMetadata((object)null));

        public string MonitorWallImageKey {
            get => (string)GetValue(MonitorWallImageKeyProperty);
            set => SetValue(MonitorWallImageKeyProperty, value);
        }

        public static readonly DependencyProperty TrafficXpertImageKeyProperty = DependencyProperty.Register(
            "TrafficXpertImageKey", typeof(string), typeof(TabLayoutIcon), new FrameworkPropertyMetadata((object)null));
        public string TrafficXpertImageKey {
            get => (string)GetValue(TrafficXpertImageKeyProperty);
            set => SetValue(TrafficXpertImageKeyProperty, value);
        }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon", typeof(Brush), typeof(TabLayoutIcon), new FrameworkPropertyMetadata((object)null));
        public Brush Icon
        {
            get => (Brush)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Ends with all four keys either built from one color code or all null.
        /// </summary>
        private void UpdateImageKeys()
        {
            var solidForeGround = IconForeground as SolidColorBrush;
            if (IconForeground != null && IconSize > 0)
            {
                var colorKey = _colorStepHelper.GetBrushKey(solidForeGround);
                if (colorKey.HasValue())
                {
                    var resourceKeyAppendage = _colorStepHelper.ExtractColorCode(colorKey);
                    if (resourceKeyAppendage.HasValue())
                    {
                        // Keeping the sizes in here just to make it easier to validate the images being loaded.
                        InvestigationImageKey = "GridInvestigate34x34" + resourceKeyAppendage + "Image";
                        WorkspaceImageKey = "GridWksp26x26" + resourceKeyAppendage + "Image";
                        MonitorWallImageKey = "GridMonwall34x34" + resourceKeyAppendage + "Image";
                        TrafficXpertImageKey = "GridTrafficxpert34x34" + resourceKeyAppendage + "Image";
                        return;
                    }
                }
            }

            // Reached when the foreground is null, IconSize is not positive, or either lookup has
            // no value; clearing stops keys from an earlier color staying bound.
            InvestigationImageKey = null;
            WorkspaceImageKey = null;
            MonitorWallImageKey = null;
            TrafficXpertImageKey = null;
        }

    }
}
