using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// The cancel button of a dialog or edit view: Escape presses it.
    /// </summary>
    public class CancelButton : Button
    {
        public CancelButton()
        {
            IsCancel = true;
        }
    }
}
