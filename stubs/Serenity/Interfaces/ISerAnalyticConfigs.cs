// Stand-in for the video management server's client SDK (Dranetia.Serenity): the analytics a data source is set up for.
using System.Collections.Generic;
using Dranetia.Serenity.Enums;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAnalyticConfigs
    {
        IList<AnalyticBehaviorType> AvailableAnalyticBehaviorTypes { get; }

        IList<ISerAnalyticConfig> AnalyticConfigs { get; }
    }
}
