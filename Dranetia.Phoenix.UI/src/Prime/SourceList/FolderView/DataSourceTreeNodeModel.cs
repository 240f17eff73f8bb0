/*
 * Leaf node wrapping one data source. Its ID is the source's unique id, and its parent is whatever
 * ID the builder passes: a folder, an uncategorized folder or a system.
 */
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;
using System;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class DataSourceTreeNodeModel : TreeNodeModel
    {
        private ISerDataSource _dataSource;
        public DataSourceTreeNodeModel(ISerDataSource dataSource, string parentId)
            : base(dataSource.Name)
        {
            ID = dataSource.GetUniqueId();
            ParentID = parentId;
            DataSource = dataSource;
        }

        public ISerDataSource DataSource
        {
            get { return _dataSource; }
            private set { Set(ref _dataSource, value, "DataSource"); }
        }

        public override bool CanAcceptChildren => false;

        public override bool IsExpandable => false;

        /// <summary>
        /// Any node that is not another data source compares as smaller, so data sources sort after
        /// it here; between two data sources the base comparison decides.
        /// </summary>
        public override int CompareTo(object obj) 
        {
            if (obj is DataSourceTreeNodeModel)
            {
                return base.CompareTo(obj);
            }
            return 1;
        }
    }
}
