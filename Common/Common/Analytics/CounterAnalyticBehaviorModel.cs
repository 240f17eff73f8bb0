using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Common.Analytics
{
    /// <summary>
    /// A counting behavior; its count is reset through the server's counter.
    /// </summary>
    public class CounterAnalyticBehaviorModel : AnalyticBehaviorModel
    {
        public CounterAnalyticBehaviorModel(string id, string name, string associatedPresetId, ICounterAnalytic sourceCounterAnalytic)
            : base(id, name, associatedPresetId)
        {
            SourceCounterAnalytic = sourceCounterAnalytic;
        }

        public ICounterAnalytic SourceCounterAnalytic { get; }
    }
}
