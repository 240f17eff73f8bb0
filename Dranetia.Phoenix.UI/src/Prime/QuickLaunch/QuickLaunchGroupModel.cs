/*
 * Observable model for one quick launch group: its type, display name, icon prefix, selection
 * state and popup state. Each setter goes through Set. A change to IsSelected is also broadcast so
 * that listeners, such as the bar's hint logic, can react.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Prime.QuickLaunch
{
    public class QuickLaunchGroupModel : SeObservableObject
    {
        public QuickLaunchGroupModel(QuickLaunchGroupType groupType, string name, string iconPrefix)
        {
            // Fields are assigned directly, so construction calls no setter and sends no message.
            _groupType = groupType;
            _name = name;
            _iconPrefix = iconPrefix;
        }

        private QuickLaunchGroupType _groupType;
        public QuickLaunchGroupType GroupType
        {
            get => _groupType;
            set => Set(nameof(GroupType), ref _groupType, value);
        }

        private string _name;
        public string Name
        {
            get => _name;
            set => Set(nameof(Name), ref _name, value);
        }

        private string _iconPrefix;
        public string IconPrefix
        {
            get => _iconPrefix;
            set => Set(nameof(IconPrefix), ref _iconPrefix, value);
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The message is sent only when Set returns true. It goes through
                // Messenger.Default, not an injected messenger.
                if (Set(nameof(IsSelected), ref _isSelected, value))
                {
                    Messenger.Default.Send(new QuickLaunchButtonChangedMessage
                    {
                        QuickLaunchGroup = this
                    });
                }
            }
        }

        private bool _isPopupOpen;
        public bool IsPopupOpen
        {
            get => _isPopupOpen;
            set => Set(nameof(IsPopupOpen), ref _isPopupOpen, value);
        }
    }
}
