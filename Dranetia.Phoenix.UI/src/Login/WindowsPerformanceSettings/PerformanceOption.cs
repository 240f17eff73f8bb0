namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings
{
    /// <summary>
    /// Generic, base class for a single "Performance Option", which consists of at least a Current
    /// and an Optimal value (defined by the client).
    /// </summary>
    public abstract class PerformanceOption<T> : IPerformanceOption
    {
        public abstract T CurrentValue { get; set; }

        public abstract T OptimalValue { get; }

        /// <summary>
        /// Uses Equals on the value type, so a bool or int option is optimal only when the read
        /// value matches exactly.
        /// </summary>
        public bool IsOptimal => CurrentValue.Equals(OptimalValue);

        public void SetOptimalValue()
        {
            // Writes through the CurrentValue setter, so each subclass decides how the value is
            // persisted.
            CurrentValue = OptimalValue;
        }
    }
}
