/*
 * Wraps a SystemModel, which stays read-only as given to the constructor, next to display values
 * for a name, a system type, an ID and a license-failure warning flag. The display values start as
 * null or false and are filled in afterwards. Their setters are internal, so only code in this
 * assembly can assign them, and each setter goes through the base class's Set.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Extensions.User;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class AboutWindowSystemModel : SeObservableObject
    {
        private string _name;
        private string _systemID;
        private string _systemType;
        private bool _showLicenseFailureWarning;

        public AboutWindowSystemModel(SystemModel system)
        {
            // The wrapped system is stored once here, and this class does not derive the display
            // properties from it.
            WrappedSystem = system;
        }

        public SystemModel WrappedSystem { get; }

        public string Name
        {
            get { return _name; }
            internal set { Set(ref _name, value); }
        }

        public string SystemType
        {
            get { return _systemType; }
            internal set { Set(ref _systemType, value); }
        }

        public string SystemID
        {
            get { return _systemID; }
            internal set { Set(ref _systemID, value); }
        }

        public bool ShowLicenseFailureWarning
        {
            get { return _showLicenseFailureWarning; }
            internal set { Set(ref _showLicenseFailureWarning, value); }
        }
    }
}
