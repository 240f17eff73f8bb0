/*
 * Answers PTZ queries and commands for a cell layout tab from the selected cell. Mode checks
 * compare the cell's PTZ status. Iris and focus checks consult the video cell's data source
 * capabilities. Going home and looking up the controller choose their behaviour by cell type, and
 * the input-mode toggle goes to the TabViewModel.
 */
using System;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Maps;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    public class CellLayoutTabCapabilityPtz : CellLayoutTabCapability, ITabCapabilityPtz
    {
        public CellLayoutTabCapabilityPtz(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public void TogglePtzInputMode(bool forceDigital)
        {
            this.TabViewModel.TogglePtzInputMode(forceDigital);
        }

        public bool IsInPtzMode()
        {
            // A missing cell gives a null status, which never equals PtzEnabled, so the result is
            // false; IsInDigitalPtzMode works the same way.
            return this.SelectedCell?.Status == CameraPtzStatus.PtzEnabled;
        }

        public bool IsInDigitalPtzMode()
        {
            return this.SelectedCell?.Status == CameraPtzStatus.DigitalPtzEnabled;
        }

        public bool CanControlIris()
        {
            if (this.SelectedCell is VideoCellViewModelBase vcell)
            {
                //no data source when PTZ enabled, just allow the action
                if (vcell.Status == CameraPtzStatus.PtzEnabled)
                {
                    return true;
                }

                // Without PTZ enabled, iris control needs a data source that lists Shutter. No
                // data source, or a non-video cell, gives false. ManualFocus plays the same role
                // in CanControlFocus.
                return vcell.DataSource?.Capabilities.Contains(DataSourceCapability.Shutter) ?? false;
            }

            return false;
        }

        public bool CanControlFocus()
        {
            if (this.SelectedCell is VideoCellViewModelBase vcell)
            {
                //no data source when PTZ enabled, just allow the action
                if (vcell.Status == CameraPtzStatus.PtzEnabled)
                {
                    return true;
                }

                return vcell.DataSource?.Capabilities.Contains(DataSourceCapability.ManualFocus) ?? false;
            }

            return false;
        }

        public void GoToHome()
        {
            var selectedCell = SelectedCell;
            // The map check comes first, so a cell that is both ICanPtzMaps and ICanPtz goes to
            // its map home position.
            if (selectedCell is ICanPtzMaps canPtzMaps)
            {
                canPtzMaps.GoToHomePosition();
                return;
            }

            if (selectedCell is ICanPtz dataSourceCanPtz)
            {
                // Does nothing when the cell has no PTZ controller.
                dataSourceCanPtz.PtzController?.GoToHome();
                return;
            }
        }

        public IPtzControllerBase GetCurrentPtzController()
        {
            var selectedCell = SelectedCell;

            // Arms are tried in order, so MapCellViewModel and PluginCellViewModel use their own
            // PtzController before the general ICanPtz case. No selection, or any other cell type,
            // yields NullPtzController.Instance.
            return selectedCell switch
            {
                MapCellViewModel mapCell => mapCell.PtzController,
                PluginCellViewModel pluginCell => pluginCell.PtzController,
                ICanPtz dataSourceCanPtz => dataSourceCanPtz.PtzController,
                _ => NullPtzController.Instance
            };
        }
    }
}
