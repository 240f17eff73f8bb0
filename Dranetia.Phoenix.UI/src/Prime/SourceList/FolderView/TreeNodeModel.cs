/*
 * Defines the abstract base node of the folder tree: a caption, an ID and parent links, selection
 * and expansion flags, and a child collection that enumerating the node walks. The constructor
 * builds Children and a live-sorted default view over it ordered by TreeNodeComparer. CompareTo
 * orders nodes by natural comparison of their captions, and Dispose detaches the view so it stops
 * tracking Children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public abstract class TreeNodeModel : SeObservableObject, IComparable, IExpandableItem, IEnumerable, IDisposable
    {
        private string _caption;
        private ObservableCollection<TreeNodeModel> _children;
        private bool _isCloned;
        private bool _isExpanded;
        private bool _isSelected;

        public abstract bool CanAcceptChildren { get; }

        public abstract bool IsExpandable { get; }

        public TreeNodeModel(string caption)
        {
            Caption = caption;
            InitializeCollection();
        }

        private void InitializeCollection()
        {
            Children = new ObservableCollection<TreeNodeModel>();
            // GetDefaultView hands back the shared default view of Children, which WPF also uses
            // when binding to Children directly; if it is not a ListCollectionView, no sorting is
            // set up.
            SortedChildrenListCollectionView = CollectionViewSource.GetDefaultView(Children) as ListCollectionView;
            if (SortedChildrenListCollectionView != null)
            {
                SortedChildrenListCollectionView.IsLiveSorting = true;
                SortedChildrenListCollectionView.CustomSort = new TreeNodeComparer();
            }
        }

        public string Caption
        {
            get { return _caption ; }
            set { Set(ref _caption, value); }
        }

        public ObservableCollection<TreeNodeModel> Children
        {
            get { return _children; }
            // The sorted view is created only in the constructor, so a collection assigned here
            // later is not covered by SortedChildrenListCollectionView.
            set { Set(ref _children, value); }
        }

        /// <summary>
        /// The view for sorted children list.
        /// </summary>
        public ListCollectionView SortedChildrenListCollectionView { get; private set; }

        public string ID { get; set; }

        /// <summary>
        /// Parent and ParentID are plain auto-properties, unlike the Set-backed flags above.
        /// </summary>
        public TreeNodeModel Parent { get; set; }

        public string ParentID { get; set; }

        public bool IsCloned
        {
            get { return _isCloned; }
            set { Set(ref _isCloned, value); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Set(ref _isExpanded, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }

        public override string ToString()
        {
            return this.Caption;
        }

        public virtual int CompareTo(object obj)
        {
            TreeNodeModel node = obj as TreeNodeModel;
            if (node != null)
            {
                return this.Caption.NaturalCompare(node.Caption);
            }
            else
            {
                // Any object that is not a TreeNodeModel, null included, compares as equal.
                return 0;
            }   
        }

        /// <summary>
        /// Enumerating the node yields Children in insertion order, not the sorted view's order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// Detach collection view from the source so it does not continue to listen for changes.
        /// Do not use method after calling dispose. Doing so will cause you to have a bad time.
        /// </summary>
        public void Dispose()
        {
            // Detach the collection view from source to reduce memory leaks.
            SortedChildrenListCollectionView.DetachFromSourceCollection();
        }
    }
}
