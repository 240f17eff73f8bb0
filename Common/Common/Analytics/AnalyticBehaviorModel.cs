using Dranetia.Phoenix.Common.Components.ObjectDetectionDesignerControl.Models;

namespace Dranetia.Phoenix.Common.Analytics
{
    /// <summary>
    /// One behavior (zone, counter...) of a camera's analytic, as the overlays draw it; behaviors
    /// of one PTZ preset share its id.
    /// </summary>
    public class AnalyticBehaviorModel : ObjectDetectionItemModel
    {
        public AnalyticBehaviorModel(string id, string name, string associatedPresetId)
            : base(id, name)
        {
            AssociatedPresetId = associatedPresetId;
        }

        public string AssociatedPresetId { get; }
    }
}
