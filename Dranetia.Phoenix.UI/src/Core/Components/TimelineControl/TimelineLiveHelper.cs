/*
 * Keeps a reference to the timeline scroll viewer it is constructed with; its Initialize method
 * has an empty body, and the helper does no other work.
 */
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Playback.Managers;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class TimelineLiveHelper
    {
        private readonly TimelineScrollViewer _timelineScrollViewer;
        public TimelineLiveHelper(TimelineScrollViewer timelineScrollViewer)
        {
            _timelineScrollViewer = timelineScrollViewer;
        }

        public void Initialize()
        {

        }
    }
}
