using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Analytics
{
    /// <summary>
    /// The behaviors of a camera's analytic session and the frame size they were designed on.
    /// </summary>
    public class DNNAnalyticSessionModel
    {
        public DNNAnalyticSessionModel(IList<AnalyticBehaviorModel> analyticBehaviors, int designerXResolution, int designerYResolution)
        {
            AnalyticBehaviors = analyticBehaviors;
            DesignerXResolution = designerXResolution;
            DesignerYResolution = designerYResolution;
        }

        public IList<AnalyticBehaviorModel> AnalyticBehaviors { get; }

        public int DesignerXResolution { get; }

        public int DesignerYResolution { get; }
    }
}
