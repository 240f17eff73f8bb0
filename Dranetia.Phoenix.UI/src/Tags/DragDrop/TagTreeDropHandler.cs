/*
 * Decides and performs drops onto the folder tag tree. DragOver requires manage-tags permission
 * and accepts a tree node, a single data source, or a list holding at least one data source. It
 * refuses drops that would leave an item where it already is, and picks an insert-line or
 * highlight adorner. Drop resolves the target to a parent folder tag, then links data sources,
 * moves a data source between folders, or moves a folder through FolderTagsViewModel.
 * _dropInProgress spans the whole awaited Drop.
 */
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Serenity.Interfaces;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dranetia.Phoenix.UI.Tags.DragDrop
{
    public class TagTreeDropHandler : IDropTarget
    {
        private readonly FolderTagsViewModel _viewModel;

        /// <summary>
        /// Built with a 500 ms delay and two true flags; StartAutoExpandTimer runs its expand
        /// action through it.
        /// </summary>
        private readonly ActionDelayer _autoExpandActionDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(500), true, true);
        /// <summary>
        /// Drop is async void, so nothing waits for it. While this flag is set, DragOver shows no
        /// effect and further drops return at once.
        /// </summary>
        private bool _dropInProgress;

        public TagTreeDropHandler(FolderTagsViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // Checked before anything else, so a pending drop also leaves
            // AutoCloseDataSourceDetailPanel unchanged.
            if (_dropInProgress)
            {
                dropInfo.Effects = DragDropEffects.None;
                return;
            }

            _viewModel.AutoCloseDataSourceDetailPanel = true;
            if (!_viewModel.HasManageTagsPermission)
            {
                dropInfo.Effects = DragDropEffects.None;
                return;
            }

            // get source data as either a TreeNodeModel or a list of 1+ data sources
            object sourceData = null;
            if (dropInfo.Data is TreeNodeModel || dropInfo.Data is ISerDataSource)
            {
                sourceData = dropInfo.Data;
            }
            else if (dropInfo.Data is IList)
            {
                // A mixed list is accepted if any item is a data source; Drop later keeps only the
                // ISerDataSource items.
                if ((dropInfo.Data as IList).Any((item) => item is ISerDataSource))
                {
                    sourceData = dropInfo.Data;
                }
            }

            TreeNodeModel targetNode = dropInfo.TargetItem as Prime.SourceList.FolderView.TreeNodeModel;
            // When the source is not recognised or the target is not a tree node, Effects is not
            // assigned here.
            if (sourceData != null && targetNode != null)
            {
                TreeNodeModel sourceItem = sourceData as TreeNodeModel;
                if (targetNode.CanAcceptChildren)
                {
                    if (sourceData == targetNode) //Don't allow items to be dropped on themselves
                    {
                        dropInfo.Effects = DragDropEffects.None;
                        return;
                    }
                    else if (sourceItem != null)
                    {
                        //Don't allow items to be dropped where they're already in the tree
                        if ((sourceItem.ParentID == targetNode.ID && dropInfo.InsertPosition != RelativeInsertPosition.AfterTargetItem)
                                || (sourceItem.ParentID == targetNode.ParentID && targetNode is DataSourceTreeNodeModel))
                        {
                            // Example: a node whose ParentID is 7 hovered in the middle of folder
                            // 7 is refused, but at the AfterTargetItem position it is allowed. A
                            // data source target that shares the dragged node's parent is also
                            // refused.
                            dropInfo.Effects = DragDropEffects.None;
                            return;
                        }
                    }

                    dropInfo.Effects = DragDropEffects.Move;
                    //Change the drop adorner to be an insert line if a folder tag is being dropped under the 'System' node
                    //'System' is the only view that is used as a root
                    if (sourceData is FolderTagTreeNodeModel && dropInfo.InsertPosition == RelativeInsertPosition.AfterTargetItem 
                        && targetNode.Parent is SystemTreeNodeModel)
                    {
                        // The insert line appears only for a folder tag placed after a node
                        // directly under the System node, the same case in which Drop makes the
                        // folder a root.
                        dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                    }
                    else
                    {
                        dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                    }
                }
                else if (targetNode is DataSourceTreeNodeModel)
                {
                    //Don't allow data sources to be dropped where they're already in the tree
                    if (sourceItem != null && sourceItem.ParentID == targetNode.ParentID)
                    {
                        // Data sources take no children, so dropping on one means joining its
                        // parent folder. A node already in that folder is refused.
                        dropInfo.Effects = DragDropEffects.None;
                        return;
                    }
                    else
                    {
                        dropInfo.Effects = DragDropEffects.Move;
                        dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                    }
                }
            }
        }

        async void IDropTarget.Drop(IDropInfo dropInfo)
        {
            if (_dropInProgress)
            {
                return;
            }

            try
            {
                _dropInProgress = true;

                // find folder tag for new parent
                FolderTagTreeNodeModel newParent = null;
                // Example: dropping on a data source inside folder A makes A the new parent. If
                // that data source's parent is not a folder tag, newParent is null and the drop
                // does nothing.
                if (dropInfo.TargetItem is DataSourceTreeNodeModel)
                {
                    //Drop on datasource means droping on parent tag
                    newParent = (dropInfo.TargetItem as DataSourceTreeNodeModel).Parent as FolderTagTreeNodeModel;
                }
                else
                {
                    newParent = dropInfo.TargetItem as FolderTagTreeNodeModel;
                }
                //If target drop was not valid, get out
                if (newParent == null)
                {
                    // The finally block still clears _dropInProgress on this early return.
                    return;
                }

                if (dropInfo.Data is IList)
                {
                    IList sourceDataSources = dropInfo.Data as IList;

                    Log.Info("Attempting to link datasources to folder tag -- list option");

                    List<ISerDataSource> dataSources = sourceDataSources.OfType<ISerDataSource>().ToList();
                    // Item2 of the returned tuple is used as the failure count. For example, 5
                    // dropped with 2 failing shows the multi-error dialog formatted with 2 and 5.
                    int badLinks = (await _viewModel.MoveDataSourcesFromListToTree(newParent, dataSources)).Item2;
                    Log.Info($"Count is {badLinks}");
                    if (badLinks > 0)
                    {
                        Log.Error("Errors linking datasources to folder tag");
                        _viewModel.GlobalWindowManager.ShowErrorDialog(new Common.Dialogs.ErrorDialogViewModel(PhoenixStrings.FolderTagsErrorMultiTitle,
                            string.Format(PhoenixStrings.CameraNotAddedToFolderTagMultiError, badLinks, dataSources.Count)));
                    }
                }
                else if (dropInfo.Data is ISerDataSource)
                {
                    Log.Info("Attempting to link datasources to folder tag -- single data source option");
                    IList<ISerDataSource> sourceDataSources = new List<ISerDataSource>() { dropInfo.Data as ISerDataSource };
                    // A single data source goes through the same view model call with an extra
                    // true argument, and no dialog is shown here.
                    await _viewModel.MoveDataSourcesFromListToTree(newParent, sourceDataSources, true);
                }
                // Moving item within the tree
                else if (dropInfo.Data is TreeNodeModel)
                {
                    TreeNodeModel targetItem = dropInfo.Data as TreeNodeModel;

                    if (targetItem is DataSourceTreeNodeModel)
                    {
                        // The old parent is looked up by ParentID; a parent that is not a folder
                        // tag arrives as null.
                        FolderTagTreeNodeModel oldParent = _viewModel.FindTreeNodeModelById(targetItem.ParentID) as FolderTagTreeNodeModel;
                        await _viewModel.MoveDataSourceWithinTree(oldParent, newParent, targetItem as DataSourceTreeNodeModel);
                    }
                    else if (targetItem is FolderTagTreeNodeModel)
                    {
                        FolderTagTreeNodeModel folderToMove = targetItem as FolderTagTreeNodeModel;
                        //Dropped onto System root, so the parent should be null
                        if (dropInfo.InsertPosition == RelativeInsertPosition.AfterTargetItem && newParent.Parent is SystemTreeNodeModel)
                        {
                            newParent = null;
                        }

                        await _viewModel.MoveFolderWithinTree(folderToMove, newParent);
                    }
                }
                // Reached only when no early return or exception occurred; otherwise the panel
                // flag stays true.
                _viewModel.AutoCloseDataSourceDetailPanel = false;
            }
            finally
            {
                _dropInProgress = false;
            }
        }

        /// <summary>
        /// The delayed action only ever expands, and it checks IsExpanded when it runs, not when it
        /// is queued.
        /// </summary>
        private void StartAutoExpandTimer(TreeNodeModel node)
        {
            _autoExpandActionDelayer.Execute(() =>
            {
                // if the node is collapsed, expand it
                if (!node.IsExpanded)
                {
                    node.IsExpanded = true;
                }
            });
        }
    }
}
