/*
 * Code-behind that ties the search range view to joystick input and to an overlay helper for the
 * cell. Visibility changes register and unregister this view as the listener on a joystick manager
 * shared by all instances. Loaded runs the helper's setup and moves focus to the range panel, and
 * Unloaded runs its cleanup.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Joystick;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
    public partial class PixelSearchRangeView : UserControl, IJoystickListener
	{
		/// <summary>
		/// Resolved once for the type, so every instance registers with the same manager.
		/// </summary>
		private static readonly IJoystickManager _joystickManager = CommonViewModelLocator.Resolve<IJoystickManager>();
		private readonly ViewOverCellHelper _viewOverCellHelper;

		public PixelSearchRangeView()
		{
			this.InitializeComponent();

			this.Loaded += UserControl_Loaded;
			this.Unloaded += UserControl_Unloaded;
			_viewOverCellHelper = new ViewOverCellHelper(this);

			this.IsVisibleChanged += PixelSearchRangeView_IsVisibleChanged;
		}

		private void PixelSearchRangeView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsVisible)
			{
				// Registration follows visibility rather than Loaded, so a loaded but hidden view
				// receives no joystick input.
				_joystickManager.SetJoystickListener(this);
			}
			else
			{
				_joystickManager.UnsetJoystickListener(this);
			}
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			_viewOverCellHelper.Setup();

            this.searchRangePanel.DispatcherFocus();
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// Pairs with Setup in Loaded; a control that is loaded again runs Setup again on the
			// same helper.
			_viewOverCellHelper.Cleanup();
		}
    }
}
