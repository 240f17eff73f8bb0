using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tucson.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell
{
	/// <summary>
	/// Swaps cells between two tabs by moving their views, view models, tabs and definitions.
	/// </summary>
	internal class InterTabCellSwap : CellSwap
	{
		private readonly bool _tabVideoModesDiffer;

		public InterTabCellSwap(CellViewModelBase cellOne, CellViewModelBase cellTwo)
				: base(cellOne, cellTwo)
		{
			var oneTab = cellOne.ParentTabViewModel;
			var twoTab = cellTwo.ParentTabViewModel;

			// A reload is needed after the swap when tab video quality differs, either tab is an
			// investigation tab, or either cell's source supports edge storage.
			_tabVideoModesDiffer = oneTab.VideoQuality != twoTab.VideoQuality;

			_tabVideoModesDiffer |= (oneTab is InvestigationTabViewModel) || (twoTab is InvestigationTabViewModel);

			_tabVideoModesDiffer |= (cellOne as VideoCellViewModelBase)?.DataSource?.SupportsEdgeStorage ?? false;
			_tabVideoModesDiffer |= (cellTwo as VideoCellViewModelBase)?.DataSource?.SupportsEdgeStorage ?? false;
		}

		/// <summary>
		///     Called before the swap.
		///     Swaps the cell indexes
		/// </summary>
		/// <returns>
		///     Return false if something went wrong, and it shouldn't continue to the Swap method.
		///     Returns true if after before swap was successful, meaning the swap should continue.
		/// </returns>
		protected override bool OnBeforeSwap()
		{
			// Video cells are prepared only when the base located both cells and updated the tab
			// cell lists.
			if (base.OnBeforeSwap())
			{
				VideoCellOnBeforeSwap(CellOne as VideoCellViewModelBase);
				VideoCellOnBeforeSwap(CellTwo as VideoCellViewModelBase);

				return true;
			}

			return false;
		}

		/// <summary>
		///     Called after swap is complete.
		/// </summary>
		protected override void OnAfterSwap()
		{
			base.OnAfterSwap();

			VideoCellOnAfterSwap(CellOne as VideoCellViewModelBase);
			VideoCellOnAfterSwap(CellTwo as VideoCellViewModelBase);

			// The parent tabs were exchanged by the swap, so each cell's original tab is now the other cell's.
			var viewModelOneTab = CellTwo.ParentTabViewModel;
			var viewModelTwoTab = CellOne.ParentTabViewModel;

			// If before the swap the cell is in maximized state, then swap out the maximized cell view model as well.

			if (viewModelOneTab.CellMaximizedInfo?.MaximizedCellViewModel == CellOne)
			{
				// A maximized cell stays maximized in its tab, but now shows the cell that moved
				// in.
				viewModelOneTab.CellMaximizedInfo.MaximizedCellViewModel = CellTwo;
			}

			if (viewModelTwoTab.CellMaximizedInfo?.MaximizedCellViewModel == CellTwo)
			{
				viewModelTwoTab.CellMaximizedInfo.MaximizedCellViewModel = CellOne;
			}
		}

		protected override void Swap()
		{
			// Cell views
			var frameworkOneElement = CellOne.ParentDetail as FrameworkElement;
			var frameworkTwoElement = CellTwo.ParentDetail as FrameworkElement;

			var oneView = frameworkOneElement.FindVisualParent<CellContainerView>();
			var twoView = frameworkTwoElement.FindVisualParent<CellContainerView>();

			// Each cell view is expected to sit directly in a Border; otherwise this cast throws.
			var oneBorder = (Border)oneView.Parent;
			var twoBorder = (Border)twoView.Parent;

			// Swap the viewmodel on the cell view.
			oneView.DataContext = CellOne;
			twoView.DataContext = CellTwo;

			// Swap them in the view
			oneBorder.RemoveChild(oneView);
			twoBorder.RemoveChild(twoView);

			oneBorder.Child = twoView;
			twoBorder.Child = oneView;

			// Swap out the cell view models...
			var viewModelOneTab = CellOne.ParentTabViewModel;
			var viewModelTwoTab = CellTwo.ParentTabViewModel;

			// Indexes are read before the parent tabs are exchanged, while each cell is still in
			// its own tab's list.
			var viewModelOneIndex = viewModelOneTab.CellViewModels.IndexOf(CellOne);
			var viewModelTwoIndex = viewModelTwoTab.CellViewModels.IndexOf(CellTwo);

			// Swap out the tabs...
			CellOne.ParentTabViewModel = viewModelTwoTab;
			CellTwo.ParentTabViewModel = viewModelOneTab;

			// Swap out the indexes...
			var index = CellOne.CellDefinition;

			// Cells take over each other's definition, and with it the grid position.
			CellOne.CellDefinition = CellTwo.CellDefinition;
			CellTwo.CellDefinition = index;

			// Swap out the tabs... and the cells in each tab.
			viewModelOneTab.ReplaceCellAtIndex(CellTwo, viewModelOneIndex);
			viewModelTwoTab.ReplaceCellAtIndex(CellOne, viewModelTwoIndex);
		}

		private void VideoCellOnBeforeSwap(VideoCellViewModelBase videoCell)
		{
			if (videoCell == null)
			{
				return;
			}

			// HIDE the overlay from the swapping in process. It's for asthetics.
			((OverlayPanel)videoCell.Element).IsHidden = true;

			// A cell outside sync playback just backs up its own state; a cell in a sync group
			// leaves it with the group's current state as its single playback state.
			if (!videoCell.CellPlaybackHelper.HasSyncPlaybackTriggered())
			{
				videoCell.BackupSinglePlaybackState();
				return;
			}
			
			videoCell.CellInfo.SinglePlaybackState = videoCell.SyncPlaybackManager.GetPlaybackState();
			videoCell.SyncPlaybackManager.LeaveSyncPlaybackGroup(videoCell, true, true);
			// The restore is started without waiting, so the swap goes on while it runs.
			videoCell.RestoreSinglePlaybackState().RunAsync(); 
		}

		private void VideoCellOnAfterSwap(VideoCellViewModelBase videoCell)
		{
			if (videoCell == null)
			{
				return;
			}

			// Remove the HIDE from the transition when completed.
			((OverlayPanel)videoCell.Element).IsHidden = false;

			if (_tabVideoModesDiffer)
			{
				Log.Debug($"Reloading \"{videoCell.Name}\" to reset video mode after swap");
				// The reload is started without waiting for it to finish.
				videoCell.ReloadCellContentAsync().RunAsync();
			}
		}
	}
}
