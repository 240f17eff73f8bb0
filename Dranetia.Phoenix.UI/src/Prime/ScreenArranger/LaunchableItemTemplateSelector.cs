/*
 * Picks a WPF data template for a list item by the item's runtime type. Tab definitions are split
 * further by their tab type. Workspace definitions, plugin metadata, saved tabs and saved
 * workspaces each map to a single template property. The templates come only from the settable
 * properties, and any item that matches none of the checks gets null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.Prime.Salvo.Models;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    /// <summary>
    /// Expands the base 'SelectTemplate(object item, DependencyObject container)' method follow to implement our desired behavior.
    /// </summary>
	public class LaunchableItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TabDataTemplate { get; set; }

        public DataTemplate InvestigationDataTemplate { get; set; }

        public DataTemplate TrafficXpertDataTemplate { get; set; }

        public DataTemplate WorkspaceDataTemplate { get; set; }

        public DataTemplate PluginDataTemplate { get; set; }

        public DataTemplate SavedViewTabDataTemplate { get; set; }

        public DataTemplate SavedViewWorkspaceDataTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{	
            // The type checks run top to bottom and the first match returns, so an item that
            // passes two checks takes the earlier branch.
            if (item is TabDefinitionModel)
			{	
				switch((item as TabDefinitionModel).TabType)
                {	
                    case TabType.Normal:
                        return this.TabDataTemplate;

                    case TabType.Investigation:
                        return this.InvestigationDataTemplate;

                    case TabType.TrafficXpert:
                        // TrafficXpert tabs fall back to the normal tab template when no dedicated
                        // template has been set.
                        return this.TrafficXpertDataTemplate ?? this.TabDataTemplate;
				}

                // A TabType value not listed in the switch gets no template.
                return null;
			}

            if (item is WorkspaceDefinitionModel)
            {
                return this.WorkspaceDataTemplate;
            }

            if (item is PluginMetaData)
            {
                return this.PluginDataTemplate;
            }

            if (item is SavedTabDefinitionModel)
            {
                return SavedViewTabDataTemplate;
            }

            if (item is SavedWorkspaceDefinitionModel)
            {
                return SavedViewWorkspaceDataTemplate;
            }

            return null;
        }
    }
}
