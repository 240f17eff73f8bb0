using Dranetia.Phoenix.Common;
using Dranetia.Serenity.Enums;
using System;

namespace Dranetia.Phoenix.Maps.Icons
{
    /// <summary>
    /// Model used for identifying the icon used to display markers.
    /// </summary>
    public class MarkerIconName
    {
        private IconTargetType _targetType;
        private IconTargetState _targetState;
        private IconSelectionState _selectionState;
        private bool _alertActive;

        //instance constructor will build the icon key
        /// <summary>
        /// Creates a new MarkerIconName.
        /// </summary>
        /// <remarks>
        /// Constructor automatically initializes all properties to unknown.
        /// </remarks>
        public MarkerIconName()
        {
            // Builds a key at once, so IconKey is never null; with all defaults it is the unknown
            // form.
            OnNameChanged();
        }

        /// <summary>
        /// Toggle to disable Target state icons
        /// </summary>
        public static bool IgnoreIconState { get; set; }

        /// <summary>
        /// Type of the target resource.
        /// </summary>
        public IconTargetType TargetType
        {
            get => _targetType;

            set
            {
                // Every setter rebuilds the key even when the value is unchanged.
                _targetType = value;
                OnNameChanged();
            }
        }

        /// <summary>
        /// State of the target resource.
        /// </summary>
        public IconTargetState TargetState
        {
            get => _targetState;

            set
            {
                _targetState = value;
                OnNameChanged();
            }
        }

        /// <summary>
        /// Selection state of the marker.
        /// </summary>
        public IconSelectionState SelectionState
        {
            get => _selectionState;

            set
            {
                _selectionState = value;
                OnNameChanged();
            }
        }

        /// <summary>
        /// Used to instruct the MarkerIconName that an alert condition is active on the resource.
        /// </summary>
        public bool AlertActive
        {
            get => _alertActive;

            set
            {
                _alertActive = value;
                OnNameChanged();
            }
        }

        /// <summary>
        /// Key used as an index onto marker icon mapping dictionary.
        /// </summary>
        public string IconKey { get; private set; }

        private void OnNameChanged()
        {
            // Unknown targets ignore state and alert, giving keys like "Unknown-Selected".
            IconKey = TargetType == IconTargetType.Unknown
                ? GetUnknownIconKey()
                : GetStandardIconKey();
        }

        private string GetUnknownIconKey()
        {
            return $"{TargetType}-{SelectionState}";
        }

        private string GetStandardIconKey()
        {
            var state = TargetState;
            // Ignoring state forces a fixed state and also suppresses the alert state.
            if (IgnoreIconState)
            {
                switch (TargetType)
                {
                    case IconTargetType.DoorWithReader:
                    case IconTargetType.Door:
                    case IconTargetType.Gate:
                        state = IconTargetState.Closed;
                        break;
                    default:
                        state = IconTargetState.Online;
                        break;
                }
            }
            else if (AlertActive && state != IconTargetState.Offline)
            {
                state = IconTargetState.Alert;
            }

            // Yields keys such as "Door-Locked-Unselected" or "Ptz-Alert-Selected".
            return $"{TargetType}-{state}-{SelectionState}";
        }

        /// <summary>
        /// Gets the name of this object as a string.
        /// </summary>
        /// <returns>Name of this object.</returns>
        /// <remarks>
        /// MarkerIconName overrides the ToString method to return the value of the mapped icon.
        /// </remarks>
        public override string ToString()
        {
            return IconKey;
        }
    }
}
