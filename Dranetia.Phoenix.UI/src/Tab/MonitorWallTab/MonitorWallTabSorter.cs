/*
 * Orders monitor walls by the friendly name MonitorWallFriendlyNameConverter derives for each,
 * using NaturalCompare rather than plain string order.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab
{
    public class MonitorWallTabSorter : IComparer<MonitorWallModel>
    {
        public int Compare(MonitorWallModel mw1, MonitorWallModel mw2)
        {
            // A null wall keeps the empty name, so it compares like a wall whose friendly name is
            // empty instead of throwing.
            var friendlyName1 = string.Empty;
            var friendlyName2 = string.Empty;
            if (mw1 != null)
            {
                friendlyName1 = MonitorWallFriendlyNameConverter.GetFriendlyName(mw1);
            }
            if (mw2 != null)
            {
                friendlyName2 = MonitorWallFriendlyNameConverter.GetFriendlyName(mw2);
            }
            return friendlyName1.NaturalCompare(friendlyName2);
        }
    }
}
