/*
 * Configuration entry for multi-system access, built with the Msa type. Its subtitle starts as the
 * localized text for having no previously connected systems.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Login.Models
{
    public class MSASystemConfigurationModel : SystemConfigurationModel
    {
        #region CONSTRUCTOR

        public MSASystemConfigurationModel() : base(PhoenixStrings.MultiSystemAccessModeText, SystemConfigurationType.Msa)
        {
            CustomSubTitle = PhoenixStrings.MSANoPreviouslyConnectedSystems;
        }

        #endregion CONSTRUCTOR
    }
}
