using System;
using System.Linq;
using System.Windows;

namespace Dranetia.Phoenix.Common.Themes
{
    public static class ThemeHelper
    {
        private static readonly Uri GlobalResourcesUri = new Uri("pack://application:,,,/Dranetia.Phoenix.Common;component/Common/Themes/GlobalResources.xaml");

        /// <summary>
        /// Merges the client's global resource dictionary into resources once; a second call finds
        /// it merged and does nothing.
        /// </summary>
        public static void ImportGlobalResourceDictionaries(ResourceDictionary resources)
        {
            if (resources.MergedDictionaries.Any(d => d.Source == GlobalResourcesUri))
            {
                return;
            }

            resources.MergedDictionaries.Add(new ResourceDictionary { Source = GlobalResourcesUri });
        }
    }
}
