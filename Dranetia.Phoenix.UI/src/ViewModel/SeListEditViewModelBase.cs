/*
 * Edit buffer for a list of cloneable entities that implements IEditableObject.
 * OriginalEntityCollection holds the committed items, CopyEntityCollection holds the working
 * clones during an edit, and EntityCollection points to whichever of the two is current. BeginEdit
 * clones the originals into a copy and exposes it, CancelEdit switches back to the originals, and
 * EndEdit clones the copy into a new committed list. OriginalEntityCollection must be set before
 * BeginEdit or IsDirty is used, because both enumerate it.
 */
using Dranetia.Phoenix.UI.Core;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Dranetia.Phoenix.UI.ViewModel
{
    public abstract class SeListEditViewModelBase<TEntity> : SeViewModelBase, IEditableObject where TEntity : System.ICloneable
    {
        #region Data Members

        private ObservableCollection<TEntity> _entityCollection;
        private ObservableCollection<TEntity> _copyEntityCollection;
        private ObservableCollection<TEntity> _originalEntityCollection;
        /// <summary>
        /// Created on first access and cleared by CancelEdit; EndEdit leaves its contents as they
        /// are.
        /// </summary>
        private ObservableCollection<TEntity> _deletedEntityCollection;

        #endregion

        #region Accessors

        public virtual ObservableCollection<TEntity> EntityCollection
        {
            get
            {
                if (_entityCollection == null)
                {
                    _entityCollection = new ObservableCollection<TEntity>();
                }
                return _entityCollection;
            }
            set { Set(ref _entityCollection, value); }
        }

        public ObservableCollection<TEntity> CopyEntityCollection
        {
            get { return _copyEntityCollection; }
            set { Set(ref _copyEntityCollection, value); }
        }

        public ObservableCollection<TEntity> OriginalEntityCollection
        {
            get { return _originalEntityCollection; }
            set { Set(ref _originalEntityCollection, value); }
        }

        public ObservableCollection<TEntity> DeletedEntityCollection
        {
            get
            {
                if (_deletedEntityCollection == null)
                {
                    _deletedEntityCollection = new ObservableCollection<TEntity>();
                }
                return _deletedEntityCollection;
            }
            set { Set(ref _deletedEntityCollection, value); }
        }

        /// <summary>
        /// Dirty when the counts differ, or when any item differs from the original at the same
        /// index, ignoring Windows, PrimeWindow, Id, IsExplicitlySaved and ModifiedDate. Example:
        /// original [A, B] against current [B, A] is dirty even though the same items are present.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                bool isDirty = false;

                if (EntityCollection.Count != OriginalEntityCollection.Count)
                {
                    isDirty = true;
                }
                else
                {                    
                    int counter = 0;
                    foreach (var entity in OriginalEntityCollection)
                    {
                        if (!entity.PublicInstancePropertiesEqual(EntityCollection[counter], "Windows", "PrimeWindow", "Id", "IsExplicitlySaved", "ModifiedDate"))
                        {
                            isDirty = true;
                            break;
                        }
                        else
                        {
                            counter++;
                        }
                    }
                }

                return isDirty;
            }
        }

        /// <summary>
        /// An edit is open exactly when the copy collection is non-null.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return CopyEntityCollection != null;
            }
        }
        #endregion

        #region IEditableObject members

        public void BeginEdit()
        {
            // A repeated BeginEdit keeps the current working copy instead of discarding its
            // changes.
            if (CopyEntityCollection != null)
            {
                return;
            }

            var copyCollectionQuery = from e in OriginalEntityCollection
                                      select (TEntity)e.Clone();
            CopyEntityCollection = new ObservableCollection<TEntity>(copyCollectionQuery);
            EntityCollection = CopyEntityCollection;
            // IsEditing and IsDirty are computed properties, so their change is raised by hand
            // after the collections are swapped.
            NotifyPropertyChanged("IsEditing");
            NotifyPropertyChanged("IsDirty");
        }

        public void CancelEdit()
        {
            if (CopyEntityCollection == null)
            {
                return;
            }
            // The working clones are dropped, and EntityCollection points back at the original
            // collection instance, whose item list the edit did not change.
            EntityCollection = OriginalEntityCollection;
            CopyEntityCollection = null;
            DeletedEntityCollection.Clear();
            NotifyPropertyChanged("IsEditing");
            NotifyPropertyChanged("IsDirty");
        }

        public void EndEdit()
        {
            if (CopyEntityCollection == null)
            {
                return;
            }

            // The committed list is built from fresh Clone results rather than the working items
            // themselves; nulling the copy afterwards ends the edit.
            var copyCollectionQuery = from e in CopyEntityCollection
                                      select (TEntity)e.Clone();
            OriginalEntityCollection = new ObservableCollection<TEntity>(copyCollectionQuery);
            EntityCollection = OriginalEntityCollection;
            CopyEntityCollection = null;
            NotifyPropertyChanged("IsEditing");
            NotifyPropertyChanged("IsDirty");
        }

        #endregion
    }
}
