/*
 * Style selector that picks an item container style from the item's system configuration type.
 * Local admin and multi-system entries get their own styles, and everything else gets the Vx
 * style.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Login.Converters
{
    public class SystemItemContainerStyleSelector : StyleSelector
    {
        #region PROPERTIES

        public Style VxSystemStyle { get; set; }

        public Style MSASystemStyle { get; set; }

        public Style LocalAdminSystemStyle { get; set; }
        #endregion

        #region METHODS

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is SystemConfigurationModel model)
            {
                switch (model.ConfigurationType)
                {
                    case SystemConfigurationType.Local:
                        return LocalAdminSystemStyle;
                    case SystemConfigurationType.Msa:
                        return MSASystemStyle;
                }
            }

            // Items that are not a SystemConfigurationModel, and models of any other configuration
            // type, fall through to VxSystemStyle.
            return VxSystemStyle;
        }

        #endregion METHODS
    }
}
