using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dranetia.Phoenix.Common.Components.ComboBoxes
{
    /// <summary>
    /// An editable combo box whose list shows only the items whose text holds <see cref="FilterText"/>; picking one
    /// raises <see cref="ItemSelected"/>.
    /// </summary>
    public class FilterSelectorBox : ComboBox
    {
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register(
            "FilterText", typeof(string), typeof(FilterSelectorBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFilterTextChanged));

        public FilterSelectorBox()
        {
            // Editable, so the user types the filter into the box itself.
            IsEditable = true;
            // WPF text search would select the first item matching the typed text; it is turned
            // off so typing only filters.
            IsTextSearchEnabled = false;
            // Keeps the list open while the user types.
            StaysOpenOnEdit = true;
            AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent,
                new TextChangedEventHandler((s, e) =>
                {
                    // When the text changes because an item was picked, it equals that item's text
                    // and must not become the filter. Otherwise the list would narrow to that
                    // single item.
                    if (SelectedItem == null || Text != GetItemText(SelectedItem))
                    {
                        FilterText = Text;
                    }
                }));
        }

        /// <summary>
        /// Raised when the user picks an item of the list.
        /// </summary>
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public string FilterText
        {
            get { return (string)GetValue(FilterTextProperty); }
            set { SetValue(FilterTextProperty, value); }
        }

        /// <summary>
        /// True when the item is shown for the current <see cref="FilterText"/>.
        /// </summary>
        protected virtual bool Matches(object item)
        {
            var filter = FilterText;
            // An empty filter shows every item. Otherwise the match is a case-insensitive
            // substring match in the current culture.
            return string.IsNullOrEmpty(filter)
                || GetItemText(item).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        protected string GetItemText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(DisplayMemberPath))
            {
                return Convert.ToString(item, CultureInfo.CurrentCulture);
            }

            // DisplayMemberPath is read as one property name, not a path. If that property is
            // missing, the item itself is converted.
            var property = item.GetType().GetProperty(DisplayMemberPath);
            return Convert.ToString(property?.GetValue(item) ?? item, CultureInfo.CurrentCulture);
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // A new source has its own view, so the filter has to be set on it again.
            ApplyFilter();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Clearing the selection raises nothing, so handlers always receive an item.
            if (SelectedItem != null)
            {
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(SelectedItem));
            }
        }

        private static void OnFilterTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FilterSelectorBox)d).ApplyFilter();
        }

        private void ApplyFilter()
        {
            // With an ItemsSource the filter goes on its default view, which other bindings to the
            // same source share.
            var view = ItemsSource != null ? CollectionViewSource.GetDefaultView(ItemsSource) : Items;
            if (view != null && view.CanFilter)
            {
                view.Filter = Matches;
            }
        }
    }
}
