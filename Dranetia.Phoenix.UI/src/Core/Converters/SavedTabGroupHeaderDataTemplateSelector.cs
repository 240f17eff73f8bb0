/*
 * Picks the header template for a saved tab group from its TabType. Investigation and TrafficXpert
 * get their own templates, and every other tab type falls back to SavedTabDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class SavedTabGroupHeaderDataTemplateSelector : DataTemplateSelector {
        public DataTemplate SavedTabDataTemplate {
            get; set;
        }

        public DataTemplate SavedInvestigationDataTemplate {
            get; set;
        }

        public DataTemplate SavedTrafficXpertTemplate {
            get; set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            // The item must unbox to TabType, so null or a string throws here. A template property
            // left unset returns null.
            var tabType = (TabType)item;
            switch (tabType) {
                case TabType.Investigation:
                    return SavedInvestigationDataTemplate;

                case TabType.TrafficXpert:
                    return SavedTrafficXpertTemplate;
            }

            return SavedTabDataTemplate;
        }
    }
}
