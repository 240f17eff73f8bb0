/*
 * Holds what a camera tooltip shows: a name, a number, a snapshot image and a loading flag. Each
 * setter passes the new value and the property's name to the base class's Set helper, so bound
 * views can follow changes.
 */
using Dranetia.Phoenix.Common;
using System.Windows.Media.Imaging;

namespace Dranetia.Phoenix.Maps.Tooltip
{
    public class CameraTooltipModel : NotifyPropertyChangedBase
    {
        private BitmapImage _snapshot;
        private string _name;
        private int _number;
        private bool _isSnapshotLoading;

        public CameraTooltipModel()
        {
            // A new model starts in the loading state, and TooltipModelFactory clears the flag
            // once its background fetch ends.
            IsSnapshotLoading = true;
        }

        public BitmapImage Snapshot
        {
            get { return _snapshot; }
            set { Set(ref _snapshot, value, nameof(Snapshot)); }
        }

        public bool IsSnapshotLoading
        {
            get { return _isSnapshotLoading; }
            set { Set(ref _isSnapshotLoading, value, nameof(IsSnapshotLoading)); }
        }

        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value, nameof(Name)); }
        }

        public int Number
        {
            get { return _number; }
            set { Set(ref _number, value, nameof(Number)); }
        }
    }
}
