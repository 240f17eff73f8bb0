using Dranetia.Phoenix.Interfaces.Tooltip;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// One status line of a camera's info panel: its text and how it is marked.
    /// </summary>
    public class DataSourceInfoStatusModel
    {
        public DataSourceInfoStatusModel(string text, ToolTipCameraStatus status)
        {
            Text = text;
            Status = status;
        }

        public string Text { get; }

        public ToolTipCameraStatus Status { get; }
    }
}
