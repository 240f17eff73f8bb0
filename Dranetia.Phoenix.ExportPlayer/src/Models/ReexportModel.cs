/*
 * Gathers the clips chosen for re-export, along with the destination directory and re-export type,
 * which the caller fills in after construction.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.ExportPlayer.DataTypes;

namespace Dranetia.Phoenix.ExportPlayer.Models
{
    public class ReexportModel : CommonViewModelBase
    {
        public List<ExportClipModel> Clips { get; } = new List<ExportClipModel>();

        public string DestinationDirectory { get; set; }

        public ReexportType ReexportType { get; set; }
    }
}
