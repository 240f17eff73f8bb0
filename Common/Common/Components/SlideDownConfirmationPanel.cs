namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A confirmation message that slides down into view (an <see cref="AnimationExpander"/>).
    /// </summary>
    public class SlideDownConfirmationPanel : AnimationExpander
    {
    }
}
