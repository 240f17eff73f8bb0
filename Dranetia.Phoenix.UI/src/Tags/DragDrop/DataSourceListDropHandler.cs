/*
 * Handles drops onto the data source list. Only a DataSourceTreeNodeModel dragged over the list
 * gets a Move effect, and dropping a tree node asks the view model to move it out of the tag tree
 * into the list. AutoCloseDataSourceDetailPanel is set true while hovering and cleared after the
 * drop.
 */
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Serenity.Interfaces;
using GongSolutions.Wpf.DragDrop;
using System.Windows;

namespace Dranetia.Phoenix.UI.Tags.DragDrop
{
    public class DataSourceListDropHandler : IDropTarget
    {
        private readonly FolderTagsViewModel _viewModel;

        public DataSourceListDropHandler(FolderTagsViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            _viewModel.AutoCloseDataSourceDetailPanel = true;
            DataSourceTreeNodeModel dataSourceTreeNodeModel = dropInfo.Data as DataSourceTreeNodeModel;
            if (dataSourceTreeNodeModel == null)
            {
                dropInfo.Effects = DragDropEffects.None;
                return;
            }

            if (dataSourceTreeNodeModel != null)
            {
                dropInfo.Effects = DragDropEffects.Move;
                return;
            }
        }

        async void IDropTarget.Drop(IDropInfo dropInfo)
        {
            // this should always be a tree node from the tag tree
            TreeNodeModel sourceItem = dropInfo.Data as TreeNodeModel;
            if (sourceItem != null)
            {
                await _viewModel.MoveDataSourceFromTreeToList(sourceItem);
            }
            // The flag is cleared only after the move has been awaited, so it stays set for the
            // whole move.
            _viewModel.AutoCloseDataSourceDetailPanel = false;
        }
    }
}
