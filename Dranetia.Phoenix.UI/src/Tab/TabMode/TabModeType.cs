/*
 * Modes a tab can run in, from Normal to Investigation.
 */
namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    public enum TabModeType
    {
        Normal,
        Collab,
        LiveSequence,
        AlarmSequence,
        TrafficXpert,
        Investigation,
    }
}
