using Dranetia.Phoenix.Common.Components.ObjectDetectionDesignerControl.Models;
using Dranetia.Serenity.Enums;

namespace Dranetia.Phoenix.Common.Analytics
{
    /// <summary>
    /// One behavior (zone, counter...) of a camera's analytic, as the overlays draw it; behaviors
    /// of one PTZ preset share its id.
    /// </summary>
    public class AnalyticBehaviorModel : ObjectDetectionItemModel
    {
        public AnalyticBehaviorModel(string id, string name, AnalyticBehaviorType behaviorType, string associatedPresetId)
            : base(id, name)
        {
            BehaviorType = behaviorType;
            AssociatedPresetId = associatedPresetId;
        }

        public AnalyticBehaviorType BehaviorType { get; }

        public string AssociatedPresetId { get; }
    }
}
