namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A request to give a monitor the layout of a tab definition the user picked.
    /// </summary>
    public class ChangeMonitorLayoutModel
    {
        public ChangeMonitorLayoutModel(MonitorModel monitor, object tabDefinition)
        {
            Monitor = monitor;
            TabDefinition = tabDefinition;
        }

        public MonitorModel Monitor { get; }

        public object TabDefinition { get; }
    }
}
