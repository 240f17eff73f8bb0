using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell
{
	/// <summary>
	///     Base class for swapping cells
	/// </summary>
	internal abstract class CellSwap
	{
		protected CellSwap(CellViewModelBase cellOne, CellViewModelBase cellTwo)
		{
			// Both cells and both definitions must exist, because the swap exchanges them and
			// reads their index.
			if (cellOne == null)
			{
				throw new ArgumentNullException(nameof(cellOne));
			}

			if (cellTwo == null)
			{
				throw new ArgumentNullException(nameof(cellTwo));
			}

			if (cellOne.CellDefinition == null)
			{
				throw new InvalidOperationException("No CellDefinition.");
			}

			if (cellTwo.CellDefinition == null)
			{
				throw new InvalidOperationException("No CellDefinition.");
			}

			CellOne = cellOne;
			CellTwo = cellTwo;
		}

		protected CellViewModelBase CellOne { get; }
		protected CellViewModelBase CellTwo { get; }

		/// <summary>
		///     Swaps cell one and cell two.
		/// </summary>
		public void Execute()
		{
			if (OnBeforeSwap())
			{
				Swap();
				OnAfterSwap();
			}
		}

		/// <summary>
		///     Called before the swap.
		///     Swaps the cell indexes
		/// </summary>
		/// <returns>
		///     Return false if something went wrong, and it shouldn't continue to the Swap method.
		///     Returns true if after before swap was successful, meaning the swap should continue.
		/// </returns>
		protected virtual bool OnBeforeSwap()
		{
			var oneTab = CellOne.ParentTabViewModel.TabDefinition.Tab;
			var twoTab = CellTwo.ParentTabViewModel.TabDefinition.Tab;

			// A result of -1 means the cell is not in its tab's layout.
			var one = CellOne.ParentTabViewModel.LayoutIndexOfCell(CellOne.CellInfo);
			var two = CellTwo.ParentTabViewModel.LayoutIndexOfCell(CellTwo.CellInfo);

			if (one == -1 || two == -1)
			{
				Log.Warn($"Failed to swap cells because one of the cells could not be located.");
				return false;
			}

			// Each tab stores the other cell's info at the slot of its own cell, so the saved tabs
			// reflect the swap before the views change.
			oneTab.Cells[one] = CellTwo.CellInfo;
			twoTab.Cells[two] = CellOne.CellInfo;

			return true;
		}

		/// <summary>
		///     Called after swap is complete.
		/// </summary>
		protected virtual void OnAfterSwap()
		{
			// Both tabs are notified, because in an inter-tab swap each tab changes.
			CellOne.ParentTabViewModel.ProcessSendCollabTabNotification();
			CellTwo.ParentTabViewModel.ProcessSendCollabTabNotification();

			NotifyVideoCellThatLocationChanged(CellOne as VideoCellViewModelBase);
			NotifyVideoCellThatLocationChanged(CellTwo as VideoCellViewModelBase);

			// For carousel - update OSD.
			UpdateMonitorCell(CellOne);
			UpdateMonitorCell(CellTwo);
		}

		private void UpdateMonitorCell(CellViewModelBase cellViewModelBase)
		{
			// The monitor message uses a one-based position, so index 0 is sent as 1.
			var index = (int)cellViewModelBase.CellDefinition?.Index + 1;
			Messenger.Default.Send(new UpdateMonitorCellMessage(cellViewModelBase.ParentTabViewModel, index)
			{
				DataSourceId = cellViewModelBase.CellInfo.DataSourceID
			});
		}

		private void NotifyVideoCellThatLocationChanged(VideoCellViewModelBase videoCell)
		{
			if (videoCell == null)
			{
				return;
			}

			var layout = videoCell.ParentTabViewModel.CurrentLayout;			
			videoCell.CellLocationChanged(layout);
		}

		/// <summary>
		///     Each implementation needs to swap the UI elements and view models of the cells, depending on how many
		///     viewmodels and how they are created.
		/// </summary>
		protected abstract void Swap();
	}
}
