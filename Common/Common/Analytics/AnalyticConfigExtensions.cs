using System.Collections.Generic;
using System.Linq;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Common.Analytics
{
    public static class AnalyticConfigExtensions
    {
        /// <summary>
        /// The behaviors of the given types from a data source's analytic configs; counters keep
        /// their server counter so they can be reset. The designer size is the first config's.
        /// With AnalyticDataType.Free, configs that need an extra licence are left out.
        /// </summary>
        public static DNNAnalyticSessionModel ToDNNAnalyticSessionModel(this IEnumerable<ISerAnalyticConfig> analyticConfigs,
            AnalyticBehaviorType[] supportedBehaviorTypes, AnalyticDataType dataType)
        {
            var configs = (analyticConfigs ?? Enumerable.Empty<ISerAnalyticConfig>())
                .Where(c => supportedBehaviorTypes.Contains(c.BehaviorType))
                .Where(c => dataType == AnalyticDataType.All || !c.IsPremium)
                .ToList();

            var behaviors = configs.Select(ToBehavior).ToList();
            var first = configs.FirstOrDefault();
            return new DNNAnalyticSessionModel(behaviors, first?.DesignerXResolution ?? 0, first?.DesignerYResolution ?? 0);
        }

        private static AnalyticBehaviorModel ToBehavior(ISerAnalyticConfig config)
        {
            if (config.BehaviorType == AnalyticBehaviorType.Counter)
            {
                return new CounterAnalyticBehaviorModel(config.Id, config.Name, config.PresetId, config.CounterAnalytic);
            }

            return new AnalyticBehaviorModel(config.Id, config.Name, config.PresetId);
        }
    }
}
