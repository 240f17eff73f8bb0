/*
 * Defines one performance setting, which reports whether it is optimal and can apply the optimal
 * value.
 */
namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings
{
    public interface IPerformanceOption
    {
        bool IsOptimal { get; }
        void SetOptimalValue();
    }
}
