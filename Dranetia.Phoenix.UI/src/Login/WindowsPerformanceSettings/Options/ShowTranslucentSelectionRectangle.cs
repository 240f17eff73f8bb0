/*
 * Ties the translucent selection rectangle to the ListviewAlphaSelect value under the current
 * user's Explorer Advanced key, where 0 is the optimal value.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class ShowTranslucentSelectionRectangle : RegistryPerformanceOption
    {
        private const string REGVALUE_LISTVIEWALPHASELECT = "ListviewAlphaSelect";
        private const int OPTIMAL_LISTVIEWALPHASELECT = 0;

        protected override string SubKey => REGKEY_CONTROLPANEL_EXPLORER_ADVANCED;
        protected override string ValueName => REGVALUE_LISTVIEWALPHASELECT;
        public override int OptimalValue => OPTIMAL_LISTVIEWALPHASELECT;

        /// <summary>
        /// All registry access goes through the helper handed to the base class.
        /// </summary>
        public ShowTranslucentSelectionRectangle(IRegistryUtils registryUtils) : base(registryUtils)
        {
        }
    }
}
