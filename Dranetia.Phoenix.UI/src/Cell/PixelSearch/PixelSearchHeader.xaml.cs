using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
    public partial class PixelSearchHeader : UserControl
    {
		public PixelSearchHeader()
        {
			this.InitializeComponent();
			// The handler lives for the control's lifetime, so there is no matching unsubscribe.
			this.eventListButton.DropDownContextMenu.Opened += DropDownContextMenu_Opened;
			// The menu opens in a popup outside this control's tree; it gets this control's name scope so that
			// the event list's ElementName binding finds the list.
			NameScope.SetNameScope(this.eventListButton.DropDownContextMenu, NameScope.GetNameScope(this));
		}

		private void DropDownContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is PixelSearchViewModel vm))
			{
				Log.Warn("No ViewModel or incorrect type.");
				return;
			}

			// First() throws if the menu template holds no DranetiaListBox, so the template must
			// always supply one.
			var listBox = ((ContextMenu)sender).FindVisualChildren<DranetiaListBox>().First();
			var clip = vm.GetCurrentClip();

			// With no current clip there is nothing to scroll to, and the list keeps its own
			// position.
			if (clip == null)
			{
				// no currently-selected event
				return;
			}

			listBox.ScrollIntoView(clip);
		}
    }
}
