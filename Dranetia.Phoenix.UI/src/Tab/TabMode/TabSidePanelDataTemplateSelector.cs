/*
 * Picks the side panel template for a tab mode view model by testing its type against each known
 * mode, with the templates supplied through the properties below.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    public class TabSidePanelDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CollabDataTemplate { get; set; }
        public DataTemplate InvestigationDataTemplate { get; set; }
        public DataTemplate SequenceDataTemplate { get; set; }
        public DataTemplate NormalDataTemplate { get; set; }
        public DataTemplate AlarmSequenceDataTemplate { get; set; }
        public DataTemplate TrafficXpertDataTemplate { get; set; }

        /// <summary>
        /// Tests run in order and the first match wins, so alarm sequence is tested before sequence
        /// to give an item matching both the alarm template. A template property left unset returns
        /// null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is CollabTabModeViewModel)
            {
                return CollabDataTemplate;
            }
            else if (item is InvestigationTabModeViewModel)
            {
                return InvestigationDataTemplate;
            }
            else if (item is NormalTabModeViewModel)
            {
                return NormalDataTemplate;
            }
            else if (item is AlarmSequenceTabModeViewModel)
            {
                return AlarmSequenceDataTemplate;
            }
            else if (item is SequenceTabModeViewModel)
            {
                return SequenceDataTemplate;
            }
            else if (item is TrafficXpertTabModeViewModel)
            {
                return TrafficXpertDataTemplate;
            }

            // Any other item gets the base selection, which by default returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
