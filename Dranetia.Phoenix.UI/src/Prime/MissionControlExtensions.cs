/*
 * Applies one of two theme resource files to a dependency object: the high-visibility file when
 * its high-visibility flag is true, the regular one when false, and nothing when the flag is unset
 * (null).
 */
using System;
using System.Windows;
using Dranetia.Phoenix.Common.Components;

namespace Dranetia.Phoenix.UI.Prime
{
    public static class MissionControlExtensions
    {
        public static void ApplyMissionControlTheme(this DependencyObject d)
        {
            var isHighVisibility = UXGHelper.GetIsHighVisibility(d);
            if (isHighVisibility != null)
                UXGHelper.ApplyTheme(d, isHighVisibility.Value,
                    "Themes/UXGApplyMissionControlRegularTheme.xaml",
                    "Themes/UXGApplyMissionControlHighVisibilityTheme.xaml", UriKind.RelativeOrAbsolute);
        }
    }
}
