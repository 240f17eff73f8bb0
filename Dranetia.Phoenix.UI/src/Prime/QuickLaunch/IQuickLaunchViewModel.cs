namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    /// <summary>
    /// Marks the view models shown in quick launch popups, so a launch from one closes the popups.
    /// </summary>
    public interface IQuickLaunchViewModel
    {
    }
}
