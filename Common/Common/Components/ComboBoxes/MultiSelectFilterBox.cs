namespace Dranetia.Phoenix.Common.Components.ComboBoxes
{
    /// <summary>
    /// A <see cref="FilterSelectorBox"/> from which several items are picked one after another: after each pick the
    /// text is cleared for the next.
    /// </summary>
    public class MultiSelectFilterBox : FilterSelectorBox
    {
        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem != null)
            {
                SelectedItem = null;
                FilterText = string.Empty;
                Text = string.Empty;
            }
        }
    }
}
