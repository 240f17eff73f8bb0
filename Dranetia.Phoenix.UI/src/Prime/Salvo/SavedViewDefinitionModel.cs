/*
 * Abstract observable model for a saved view, holding identity, name, description, owner and
 * display flags; subclasses supply the collaborative flag, tooltip and group header. Most setters
 * raise change notification only when the value changes, comparing strings ordinally and
 * case-sensitively, but Id and OwnerFriendlyName raise on every assignment. Setting Owner also
 * sets IsGlobalView, so a null owner marks the view as global.
 */
using System;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.Salvo
{
    /// <summary>
    /// The model needed for view saving and launching.
    /// </summary>
    public abstract class SavedViewDefinitionModel:SeObservableObject
    {
        private string _name;
        private string _description;
        private string _owner;
        private string _ownerFriendlyName;
        private Guid _id;
        private string _contentSummary;
        private bool _isUserIconVisible;
        private bool _isGlobalView;
        private bool _isSequence;
        
        public Guid Id
        {
            get { return _id; }
            set
            {
                _id = value;
                // Raises on every set, even when the same Guid is assigned again.
                RaisePropertyChanged(() => Id);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (!string.Equals(_name, value))
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (!string.Equals(_description, value))
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string ContentSummary
        {
            get { return _contentSummary; }
            set
            {
                if (!string.Equals(_contentSummary, value))
                {
                    _contentSummary = value;
                    RaisePropertyChanged(() => ContentSummary);
                }
            }
        }

        public string Owner
        {
           get
            {
                return _owner;
            }

           set
           {
                // IsGlobalView is updated before the equality check, so assigning the current
                // owner still resynchronises the flag; an empty string is not null and therefore
                // counts as a non-global view.
                if(null == value)
                {
                    IsGlobalView = true;
                }
                else
                {
                    IsGlobalView = false;
                }

                // Null compared with null is equal, so assigning null to an owner that is already
                // null raises nothing for Owner.
                if (!string.Equals(_owner, value))
                {
                    _owner = value;
                    RaisePropertyChanged(() => Owner);
                }
            }
        }

        public string OwnerFriendlyName
        {
            get { return _ownerFriendlyName; }

            // Unlike the other setters, this one has no equality check, so every assignment raises
            // a notification.
            set
            {
                _ownerFriendlyName = value;
                NotifyPropertyChanged(nameof(OwnerFriendlyName));
            }
        }

        public bool IsUserIconVisible
        {
            get { return _isUserIconVisible; }
            set
            {
                if (_isUserIconVisible != value)
                {
                    _isUserIconVisible = value;
                    RaisePropertyChanged(() => IsUserIconVisible);
                }
            }
        }

        public bool IsGlobalView
        {
            get { return _isGlobalView; }
            set
            {
                if (_isGlobalView != value)
                {
                    _isGlobalView = value;
                    RaisePropertyChanged(() => IsGlobalView);
                }
            }
        }


        public string ViewOwnerName
        {
            // Built on each read by inserting OwnerFriendlyName into the localized OwnerName
            // format string; a null friendly name is formatted as an empty string.
            get { return string.Format(PhoenixStrings.OwnerName, OwnerFriendlyName); }
        }

        public bool IsSequence
        {
            get { return _isSequence; }
            set
            {
                if (_isSequence != value)
                {
                    _isSequence = value;
                    RaisePropertyChanged(() => IsSequence);
                }
            }
        }


        /// <summary>
        /// Subclasses decide these three values; the base class never sets them.
        /// </summary>
        public abstract bool IsCollaborativeView { get; }

        public abstract string Tooltip { get; }

        public abstract string ViewTypeGroupHeaderName { get; }

        public override string ToString()
        {
            // Returns Name, which is null if it was never set.
            return Name;
        }
    }
}
