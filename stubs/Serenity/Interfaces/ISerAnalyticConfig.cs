// Stand-in for the video management server's client SDK (Dranetia.Serenity): one analytic behavior set up on a data source.
using Dranetia.Serenity.Enums;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAnalyticConfig
    {
        string Id { get; }

        string Name { get; }

        AnalyticBehaviorType BehaviorType { get; }

        /// <summary>
        /// The PTZ preset the behavior belongs to, or null.
        /// </summary>
        string PresetId { get; }

        /// <summary>
        /// Whether the behavior needs the advanced analytics licence beyond the free data.
        /// </summary>
        bool IsPremium { get; }

        int DesignerXResolution { get; }

        int DesignerYResolution { get; }

        /// <summary>
        /// The counter of a counting behavior, else null.
        /// </summary>
        ICounterAnalytic CounterAnalytic { get; }
    }
}
