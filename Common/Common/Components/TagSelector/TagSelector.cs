using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.TagSelector
{
    /// <summary>
    /// Lists tags (<see cref="ITagModel"/>) to pick from.
    /// </summary>
    public class TagSelector : ListBox
    {
        public TagSelector()
        {
            SelectionMode = SelectionMode.Multiple;
            DisplayMemberPath = nameof(ITagModel.Name);
        }
    }
}
