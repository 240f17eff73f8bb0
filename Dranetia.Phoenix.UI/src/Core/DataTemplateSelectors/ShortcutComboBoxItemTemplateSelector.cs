/*
 * Chooses a combo box item's template. An item whose string form the shortcut manager reports as
 * used gets UsedItemTemplate. Any other item, or null, gets ItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Util.Keyboard;

namespace Dranetia.Phoenix.UI.Core.DataTemplateSelectors
{
    public class ShortcutComboBoxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UsedItemTemplate { get; set; }

        public DataTemplate ItemTemplate { get; set; }
		
		/// <summary>
		/// The manager is resolved once per selector instance, when the instance is constructed.
		/// </summary>
		private readonly IKeyboardShortcutManager _keyboardShortcutManager = CommonViewModelLocator.Resolve<IKeyboardShortcutManager>();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return ItemTemplate;
            }
            return _keyboardShortcutManager.IsUsed(item.ToString()) ? UsedItemTemplate : ItemTemplate;
        }
    }
}
