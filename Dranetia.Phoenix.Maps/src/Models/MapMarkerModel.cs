using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Maps.Icons;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Dranetia.Phoenix.Maps.Models
{
    /// <summary>
    /// model used for displaying a MapMarker on a canvas.
    /// </summary>
    [DebuggerDisplay("{IconName} - {Location}")]
    public class MapMarkerModel : NotifyPropertyChangedBase
    {
        private bool _isSelected;
        private float _angle;
        private Point _location;
        private MapMarkerStatus _status;

        /// <summary>
        /// Creates a new instance of <see cref="MapMarkerModel"/>.
        /// </summary>
        /// <param name="location">Location to draw the MapMarker.</param>
        /// <param name="id">MapMarker identifier.</param>
        /// <param name="relatedResource">The resource this marker is linked.</param>
        public MapMarkerModel(Point location, string id, RelatedResourceModel relatedResource)
            : this(location, id)
        {
            RelatedResourceModel = relatedResource;
        }

        /// <summary>
        /// Creates a new instance of <see cref="MapMarkerModel"/>.
        /// </summary>
        /// <param name="location">Location to draw the MapMarker.</param>
        /// <param name="id">MapMarker identifier.</param>
        public MapMarkerModel(Point location, string id)
            : this()
        {
            // Location is set through its setter, so a marker built here already carries the
            // Updated flag.
            Id = id;
            Location = location;
        }

        /// <summary>
        /// Creates a new instance of <see cref="MapMarkerModel"/>.
        /// </summary>
        public MapMarkerModel()
        {
            // IconName is created once and never replaced; all icon state changes mutate this
            // instance.
            IconName = new MarkerIconName();
        }

        /// <summary>
        /// Marker identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Flags whether this marker is being filtered out
        /// </summary>
        public bool IsFiltered { get; set; }

        /// <summary>
        /// Related resource.
        /// </summary>
        public RelatedResourceModel RelatedResourceModel { get; set; }

        /// <summary>
        /// Name of the icon resource.
        /// </summary>
        public MarkerIconName IconName { get; }

        /// <summary>
        /// Type of the target resource.
        /// </summary>
        public IconTargetType TargetType
        {
            get => IconName.TargetType;

            set
            {
                // Writes go through IconName so its IconKey is rebuilt; the notification fires
                // only on an actual change.
                if (IconName.TargetType != value)
                {
                    IconName.TargetType = value;
                    NotifyPropertyChanged(nameof(TargetType));
                }
            }
        }

        /// <summary>
        /// State of the target resource.
        /// </summary>
        public IconTargetState TargetState
        {
            get => IconName.TargetState;

            set
            {
                if (IconName.TargetState != value)
                {
                    IconName.TargetState = value;
                    NotifyPropertyChanged(nameof(TargetState));
                }
            }
        }

        /// <summary>
        /// Selection state of the MapMarker.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;

            set
            {
                // Keeps the icon's selection state in step with IsSelected, so the selected or
                // unselected icon key follows.
                if (Set(ref _isSelected, value))
                {
                    IconName.SelectionState = _isSelected
                        ? IconSelectionState.Selected
                        : IconSelectionState.Unselected;
                }
            }
        }

        /// <summary>
        /// Location of the marker in relative WidthPercent[0:100], HeightPercent[0:100].
        /// </summary>
        public Point Location
        {
            get => _location;

            set
            {
                if (Set(ref _location, value))
                {
                    // Flags are ORed in, so Added or Removed survive a move; only an explicit
                    // Status assignment clears them.
                    Status |= MapMarkerStatus.Updated;
                }
            }
        }

        /// <summary>
        /// Real-world angle of the marker.
        /// </summary>
        public float Angle
        {
            get => _angle;

            set
            {
                if (Set(ref _angle, value))
                {
                    Status |= MapMarkerStatus.Updated;
                }
            }
        }

        /// <summary>
        /// The lifecycle state of this model
        /// </summary>
        public MapMarkerStatus Status
        {
            get => _status;
            set => Set(ref _status, value);
        }

        /// <summary>
        /// A value indicating if the data in this model is considered dirty.
        /// </summary>
        public bool IsDirty => Status.HasFlag(MapMarkerStatus.Added) || Status.HasFlag(MapMarkerStatus.Updated) ||
                               Status.HasFlag(MapMarkerStatus.Removed);

        /// <summary>
        /// Holds the instance being referenced by the MapMarker
        /// </summary>
        /// <remarks>
        /// ?Sadly, this is an immensely bad practice. Removing this will create a non-performant data binding issue.
        /// </remarks>
        public object DataObject { get; set; }

        /// <summary>
        /// Updates the state of this marker
        /// </summary>
        /// <param name="situationType">The situation type from core</param>
        /// <returns>true, if the marker changed was related to the provided situation</returns>
        public bool UpdateFromSituation(string situationType)
        {
            // The key is captured first so the return value reflects whether the visible icon
            // changed, not just whether a field was written.
            string prevIconKey = IconName.IconKey;
            // Unrecognised situation types leave the marker untouched and return false.
            switch (situationType)
            {
                case "system/data_source_online":
                    IconName.TargetState = IconTargetState.Online;
                    break;
                case "system/data_source_offline":
                    IconName.TargetState = IconTargetState.Offline;
                    break;
                case "system/alarm_active":
                    // The alarm flag is kept apart from TargetState, so clearing it restores the
                    // state the marker had before.
                    IconName.AlertActive = true;
                    break;
                case "system/alarm_inactive":
                    IconName.AlertActive = false;
                    break;
                case "system/access_door_closed":
                    IconName.TargetState = IconTargetState.Closed;
                    break;
                case "system/access_door_faulted":
                    IconName.TargetState = IconTargetState.Faulted;
                    break;
                case "system/access_door_forced":
                    IconName.TargetState = IconTargetState.Forced;
                    break;
                case "system/access_door_locked":
                    IconName.TargetState = IconTargetState.Locked;
                    break;
                case "system/access_door_opened":
                    IconName.TargetState = IconTargetState.Open;
                    break;
                case "system/access_door_propped":
                    IconName.TargetState = IconTargetState.Propped;
                    break;
                case "system/access_door_unknown":
                    IconName.TargetState = IconTargetState.Unknown;
                    break;
                case "system/access_door_unlocked":
                    IconName.TargetState = IconTargetState.Unlocked;
                    break;
            }

            return prevIconKey != IconName.IconKey;
        }

        /// <summary>
        /// Updates the filter state of the current instance
        /// </summary>
        /// <param name="filterText">Free flow text to filter against</param>
        /// <param name="ids">Ids to filter against</param>
        /// <returns>true, if the calculated filter state is different than the current</returns>
        public bool UpdateFilter(string filterText, IReadOnlyCollection<string> ids)
        {
            // IsFiltered true means the marker is hidden, not that it matched.
            var originalFilterState = IsFiltered;

            //Only filter by text
            if (filterText.HasValue() && !ids.Any())
            {
                IsFiltered = IsFilteredByText(filterText);
            }
            //Only filter by ids
            else if (!filterText.HasValue() && ids.Any())
            {
                IsFiltered = IsFilteredByIds(ids);
            }
            //Filter by both, any matching property passes the filter
            else if (filterText.HasValue() && ids.Any())
            {
                // With both criteria the marker is hidden only if it fails both, so a match on
                // either text or id keeps it visible.
                IsFiltered = IsFilteredByText(filterText) && IsFilteredByIds(ids);
            }
            else
            {
                // With no text and no ids nothing is hidden.
                IsFiltered = false;
            }

            return originalFilterState != IsFiltered;
        }

        /// <summary>
        /// Performs a fuzzy-text search of this instance
        /// </summary>
        /// <param name="filterText">Free flow text to filter against</param>
        /// <returns>true, if the current matches the provided filter text</returns>
        private bool IsFilteredByText(string filterText)
        {
            // Missing name or number become empty strings, so they never match a non-empty filter.
            var name = RelatedResourceModel?.Name ?? string.Empty;
            //I know this looks bad, but
            //- https://stackoverflow.com/a/40722764
            //- Allows nullable parsing without a lot of boilerplate
            var number = RelatedResourceModel?.Number?.ToString() ?? string.Empty;

            // Substring match ignoring case; for example filter "12" matches number 112 and name
            // "Lobby 12".
            var nameFilterResult = name.Contains(filterText, StringComparison.OrdinalIgnoreCase);
            var numberFilterResult = number.Contains(filterText, StringComparison.OrdinalIgnoreCase);

            return !(nameFilterResult || numberFilterResult);
        }

        /// <summary>
        /// Performs an exact-text search of this instance
        /// </summary>
        /// <param name="ids">Ids to filter against</param>
        /// <returns>true, if the current matches any of the provided ids</returns>
        private bool IsFilteredByIds(IEnumerable<string> ids)
        {
            // A marker with no related resource can never match an id, so it is always hidden by
            // an id filter.
            if (RelatedResourceModel == null)
            {
                return true;
            }

            var idFilterResult = ids.Any(id => string.Equals(id, RelatedResourceModel.Id,
                StringComparison.OrdinalIgnoreCase));

            return !idFilterResult;
        }

        /// <summary>
        /// Moves this marker by the provided vector
        /// </summary>
        public void Move(Vector vector)
        {
            // Goes through the Location setter, so a move also marks the marker Updated.
            Location = new Point(Location.X + vector.X, Location.Y + vector.Y);
        }
    }
}
