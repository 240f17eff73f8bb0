namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// The groups that can be pinned to the Mission Control quick launch bar.
    /// </summary>
    public enum QuickLaunchGroupType
    {
        TabLayouts,
        Plugins,
        SavedTabs,
        Workspaces
    }
}
