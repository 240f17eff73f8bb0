using Dranetia.Phoenix.UI.Tab;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    /// <summary>
    /// this order change the isCollaborative and the global setting for the tab
    /// </summary>
    public class ChangeTabDefinitionOrder : TabControlOrder
    {
        /// <summary>
        /// Incoming definition whose collaborative flag, global flag and possibly name are copied
        /// onto the tab.
        /// </summary>
        private readonly ITabDefinitionModel _newTabDefinition;

        public ChangeTabDefinitionOrder(ITabDefinitionModel tabDefinition)
        {
            _newTabDefinition = tabDefinition;
        }



        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // Changes are applied to the tab's own definition object in place, not by replacing
            // it.
            var tabDef =  tabViewModel.TabDefinition;

            //If the incoming tab definition has different isCollaborative values
            if (_newTabDefinition.IsCollaborative != tabDef.IsCollaborative)
            {
                tabDef.IsCollaborative = _newTabDefinition.IsCollaborative;
            }

            //If the incoming tab definition has a different global value
            if (_newTabDefinition.SaveAsGlobalTab != tabDef.SaveAsGlobalTab)
            {
                tabDef.SaveAsGlobalTab = _newTabDefinition.SaveAsGlobalTab;
            }
            //If the value for the tab definition is collaborative then set the name as well
            if (!tabDef.IsCollaborative)
            {
                return Task.FromResult(true);
            }

            tabDef.Name = _newTabDefinition.Name;

            return Task.FromResult(true);
        }

        /// <summary>
        /// Implement ToString in order to allow debugging.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(ChangeTabDefinitionOrder)} - NewIsCollaborative={_newTabDefinition.IsCollaborative}";
        }
    }
}
