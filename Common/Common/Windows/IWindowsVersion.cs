namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Which Windows version the workstation runs.
    /// </summary>
    public interface IWindowsVersion
    {
        bool IsOSWindows8Plus { get; }
    }
}
