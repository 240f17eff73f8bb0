using System;
using System.Linq;
using System.Windows;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Attached settings of the client's theme, and switching an element between its regular and
    /// high-visibility resource dictionaries.
    /// </summary>
    public static class UXGHelper
    {
        /// <summary>
        /// Set on an element whose mouse presses must not start a drag.
        /// </summary>
        public static readonly DependencyProperty DisableDragHelperProperty = DependencyProperty.RegisterAttached(
            "DisableDragHelper", typeof(bool), typeof(UXGHelper), new FrameworkPropertyMetadata(false));

        public static bool GetDisableDragHelper(DependencyObject d)
        {
            return (bool)d.GetValue(DisableDragHelperProperty);
        }

        public static void SetDisableDragHelper(DependencyObject d, bool value)
        {
            d.SetValue(DisableDragHelperProperty, value);
        }

        public static readonly DependencyProperty IsHighVisibilityProperty = DependencyProperty.RegisterAttached(
            "IsHighVisibility", typeof(bool?), typeof(UXGHelper), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static bool? GetIsHighVisibility(DependencyObject d)
        {
            return (bool?)d.GetValue(IsHighVisibilityProperty);
        }

        public static void SetIsHighVisibility(DependencyObject d, bool? value)
        {
            d.SetValue(IsHighVisibilityProperty, value);
        }

        /// <summary>
        /// Set on a list item whose item starts with a single click instead of a double click.
        /// </summary>
        public static readonly DependencyProperty SingleClickLaunchProperty = DependencyProperty.RegisterAttached(
            "SingleClickLaunch", typeof(bool), typeof(UXGHelper), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetSingleClickLaunch(DependencyObject d)
        {
            return (bool)d.GetValue(SingleClickLaunchProperty);
        }

        public static void SetSingleClickLaunch(DependencyObject d, bool value)
        {
            d.SetValue(SingleClickLaunchProperty, value);
        }

        /// <summary>
        /// Merges the dictionary of the chosen look into the element's resources in place of the
        /// other one; an element that holds no resources (not a FrameworkElement) is left as it is.
        /// </summary>
        public static void ApplyTheme(DependencyObject d, bool isHighVisibility, string regularTheme, string highVisibilityTheme, UriKind uriKind)
        {
            if (!(d is FrameworkElement element))
            {
                return;
            }

            var wanted = new Uri(isHighVisibility ? highVisibilityTheme : regularTheme, uriKind);
            var unwanted = new Uri(isHighVisibility ? regularTheme : highVisibilityTheme, uriKind);
            var merged = element.Resources.MergedDictionaries;
            foreach (var dictionary in merged.Where(m => m.Source == unwanted).ToList())
            {
                merged.Remove(dictionary);
            }
            if (!merged.Any(m => m.Source == wanted))
            {
                merged.Add(new ResourceDictionary { Source = wanted });
            }
        }

        /// <summary>
        /// The colors of the user experience guidelines.
        /// </summary>
        public static class Colors
        {
            /// <summary>
            /// The accent of mode 1A (linked PTZ indicators).
            /// </summary>
            public static readonly System.Windows.Media.Color Mode1AColor = System.Windows.Media.Color.FromRgb(0x00, 0xA3, 0xE0);
        }
    }
}
