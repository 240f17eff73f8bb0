/*
 * Keeps running totals over a list of export clips and exposes them as change-notifying
 * properties. A collection change recomputes every total, while an item's property change
 * recomputes only the totals that depend on that property. The permission and estimating flags are
 * copied from whichever item last reported them. That permission gates the size total, the error
 * flag and the too-large flag: while it is false, those keep their previous values. Each setter
 * raises its notification only when the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using Dranetia.Phoenix.Common.Collections;
using System.Linq;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportClipsObservableCollection : PropertyChangedObservableCollection<ExportClipModel>
    {
        private TimeSpan _totalTimeSpan;
        private int _totalPlaylistSizeEstimate;
        private bool _isEstimatingExportSize;
        private bool _hasEstimateExportPermission;
        private bool _hasTooLargeClip;
        private bool _hasError;

        /// <summary>
        /// Recomputes every aggregate after any add, remove, replace or reset. UpdateHasError runs
        /// before UpdateTotalPlaylistSizeEstimate because the latter reads HasError to decide
        /// whether to zero the total.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            UpdateHasError();
            UpdateTotalTimeSpan();
            UpdateTotalPlaylistSizeEstimate();
            UpdateHasTooLargeClip();
        }

        /// <summary>
        /// Routes each item property change to only the aggregates it affects; any property name
        /// not listed here leaves the totals untouched.
        /// </summary>
        protected override void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "SavedStart") || string.Equals(e.PropertyName, "SavedEnd"))
            {
                UpdateTotalTimeSpan();
            }
            else if (string.Equals(e.PropertyName, "EstimateSize"))
            {
                UpdateHasError();
                UpdateTotalPlaylistSizeEstimate();
            }
            else if("HasTooLargeClip".Equals(e.PropertyName))
            {
                if(sender != null)
                {
                    UpdateHasTooLargeClip();
                }
            }
            else if("HasEstimateExportPermission".Equals(e.PropertyName))
            {
                if(sender != null)
                {
                    // The collection-level flag follows the item that raised this event, so with
                    // mixed items it reflects the most recent report rather than all items.
                    HasEstimateExportPermission = (sender as ExportClipModel).HasEstimateExportPermission;
                }
            }
            else if ("IsEstimatingExportSize".Equals(e.PropertyName))
            {
                if (sender != null)
                {
                    // Same last-reporter rule as the permission flag above.
                    IsEstimatingExportSize = (sender as ExportClipModel).IsEstimatingExportSize;
                }
            }
        }

        private void UpdateTotalTimeSpan()
        {
            // Sums SavedEnd minus SavedStart over clips whose end is after their start, so clips
            // of zero or negative length add nothing. Example: clips 0:10–0:40 and 0:50–0:45 give
            // a total of 30 seconds.
            TotalTimeSpan = Items.Where(e => e.SavedEnd > e.SavedStart)
                                 .Select(e => e.SavedEnd - e.SavedStart)
                                 .Aggregate(new TimeSpan(), (currentSum, nextTimeSpan) => currentSum + nextTimeSpan);
        }

        /// <summary>
        /// With permission, sums the nonzero EstimateSize values, so 100, 0 and 250 give 350.
        /// Without permission, the total is zeroed only when HasError is set and is otherwise left
        /// as it was.
        /// </summary>
        private void UpdateTotalPlaylistSizeEstimate()
        {
            if (HasEstimateExportPermission)
            {
                TotalPlaylistSizeEstimate = Items.Where(e => e.EstimateSize != 0)
                        .Select(e => e.EstimateSize)
                        .Aggregate(0, (currentTotalSizeEstimate, newSizeEstimate) => currentTotalSizeEstimate + newSizeEstimate);
            }
            else if (HasError)
            {
                TotalPlaylistSizeEstimate = 0;
            }
        }

        private void UpdateHasTooLargeClip()
        {
            if (HasEstimateExportPermission)
            {
                // Reset first so that removing the last too-large item clears the flag; one
                // flagged item is enough to set it.
                HasTooLargeClip = false;
                foreach (var item in Items)
                {
                    if (item.HasTooLargeClip)
                    {
                        HasTooLargeClip = true;
                    }
                }
            }
        }

        private void UpdateHasError()
        {
            if (HasEstimateExportPermission)
            {
                // An item counts as an error when its EstimateSize is 0 or its ExportEstimate is
                // null. One such item sets HasError for the whole list, and an empty list leaves
                // it false.
                HasError = false;
                foreach (var item in Items)
                {
                    if (item.EstimateSize == 0 || item.ExportEstimate == null)
                    {
                        HasError = true;
                    }
                }
            }
        }

        public TimeSpan TotalTimeSpan
        {
            get
            {
                return _totalTimeSpan;
            }

            set
            {
                // The comparison keeps listeners from being notified when a recomputation lands on
                // the same value; every property below follows the same pattern.
                if (_totalTimeSpan != value)
                {
                    _totalTimeSpan = value;
                    NotifyPropertyChanged("TotalTimeSpan");
                }
            }
        }

        public int TotalPlaylistSizeEstimate
        {
            get
            {
                return _totalPlaylistSizeEstimate;
            }

            set
            {
                if (_totalPlaylistSizeEstimate != value)
                {
                    _totalPlaylistSizeEstimate = value;
                    NotifyPropertyChanged("TotalPlaylistSizeEstimate");
                }
            }
        }

        public bool IsEstimatingExportSize
        {
            get
            {
                return _isEstimatingExportSize;
            }

            set
            {
                if (_isEstimatingExportSize != value)
                {
                    _isEstimatingExportSize = value;
                    NotifyPropertyChanged("IsEstimatingExportSize");
                }
            }
        }

        public bool HasEstimateExportPermission
        {
            get => _hasEstimateExportPermission;

            set
            {
                if(_hasEstimateExportPermission != value)
                {
                    _hasEstimateExportPermission = value;
                    NotifyPropertyChanged("HasEstimateExportPermission");
                }
            }
        }

        public bool HasTooLargeClip
        {
            get => _hasTooLargeClip;

            set
            {
                if (_hasTooLargeClip != value)
                {
                    _hasTooLargeClip = value;
                    NotifyPropertyChanged("HasTooLargeClip");
                }
            }
        }

        public bool HasError
        {
            get => _hasError;

            set
            {
                if(_hasError != value)
                {
                    _hasError = value;
                    NotifyPropertyChanged("HasError");
                }
            }
        }
    }
}
