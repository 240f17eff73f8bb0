/*
 * Picks the data template for a quick launch group by its GroupType, using one settable template
 * property for each of the four types. The templates are set from outside. A null property yields
 * null for that group type.
 */
using Dranetia.Phoenix.DataTypes.Enum;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    public class QuickLaunchGroupDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PluginsDataTemplate { get; set; }
        public DataTemplate TabLayoutsDataTemplate { get; set; }
        public DataTemplate SavedTabsDataTemplate { get; set; }
        public DataTemplate WorkspacesDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is QuickLaunchGroupModel group)
            {
                switch (group.GroupType)
                {
                    case QuickLaunchGroupType.Plugins:
                        return PluginsDataTemplate;
                    case QuickLaunchGroupType.TabLayouts:
                        return TabLayoutsDataTemplate;
                    case QuickLaunchGroupType.SavedTabs:
                        return SavedTabsDataTemplate;
                    case QuickLaunchGroupType.Workspaces:
                        return WorkspacesDataTemplate;
                }
            }

            // Items that are not a QuickLaunchGroupModel, and any GroupType value outside the four
            // cases, fall back to the base selector.
            return base.SelectTemplate(item, container);
        }
    }
}
