/*
 * Configuration entry for the local workstation admin option. It is built with the Local
 * configuration type and a localized title and subtitle.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Login.Models
{
    public class LocalSystemConfigurationModel : SystemConfigurationModel
    {
        #region CONSTRUCTOR

        public LocalSystemConfigurationModel() : base(PhoenixStrings.ConfigureWorkstationLoginOptionText, SystemConfigurationType.Local)
        {
            CustomSubTitle = PhoenixStrings.ManageWorkstationSettingsText;
        }

        #endregion CONSTRUCTOR
    }
}
