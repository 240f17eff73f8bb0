/*
 * Holds a workstation's login configuration: administrator credentials, NTP settings, workstation
 * identity, shared display mode options and a list of sites with one current site. It can be
 * written by both the data contract serializer and XmlSerializer. Setters store values through
 * Set, and most also call RevalidateProperty or ValidateObject, so that the Required, RequiredIf,
 * StringLength and Range rules are checked again after each change. The site list is created on
 * first read, and CurrentSite falls back to the first site. CopyFrom first rebuilds the sites from
 * another instance, then resolves the current and shared-mode sites against the copies, and then
 * assigns every setting through its setter.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Common.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using Dranetia.Phoenix.Common.Validation;
using System;
using System.Collections;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Both serializer attribute sets are present. Members marked IgnoreDataMember and XmlIgnore
    /// are skipped by both serializers. Public properties without DataMember, such as LastModified,
    /// MsaNoCredentialsMode and SharedModeSystemConfig, are left out of the data contract.
    /// </summary>
    [DataContract]
    [XmlRoot(Namespace = "http://schemas.datacontract.org/2004/07/Dranetia.Phoenix.UI.Login")]
    [XmlSerializerFormat]
    public class ConfigurationModel : SeObservableObject
    {
        /// <summary>
        /// These are the standard HTTP and HTTPS ports.
        /// </summary>
        public const int NON_SSL_PORT = 80;
        public const int SSL_PORT = 443;

        #region Feilds

        /// <summary>
        /// String fields start as empty text rather than null, so a new model returns empty strings
        /// until a caller assigns null.
        /// </summary>
        private string _workstationName = string.Empty;
        private string _workstationId = string.Empty;
        private WorkstationModeOption _workstationMode;

        private string _adminPassword = string.Empty;
        private string _adminPasswordHash = string.Empty;
        private string _adminPasswordSalt = string.Empty;
        private string _adminUsername = string.Empty;

        private string _configVersion = string.Empty;
        private string _ntpServer = string.Empty;
        /// <summary>
        /// This starts as true, so NtpServer is not required by its RequiredIf rule until this flag
        /// is turned off.
        /// </summary>
        private bool _ntpUseComputerDefault = true;

        /// <summary>
        /// This stays null until the Sites getter creates the collection.
        /// </summary>
        private ObservableCollection<SystemConfigurationModel> _sites;

        /// <summary>
        /// This can hold a site that is not in Sites. The CurrentSite getter clears it only when
        /// the list is empty.
        /// </summary>
        private SystemConfigurationModel _currentSite;

        /// <summary>
        /// Null means the setting is unset. CopyFrom turns a null source value into true.
        /// </summary>
        private bool? _enableGpuDecoding;
        /// <summary>
        /// These back the obsolete properties, which are serialized under their old XML element
        /// names.
        /// </summary>
        private string _sharedDisplayModeDisplayName;
        private int? _sharedDisplayModeNumber;
        private string _sharedModePassword = string.Empty;
        private VideoAspectRatioMode _sharedModeAspectRatioMode;
        private bool _sharedModeCollapseSpaceBetweenCells;
        private bool _sharedModeShowCameraName;
        private bool? _sharedModeShowTitleBar;
        /// <summary>
        /// This is not part of the data contract. CopySitesFrom sets it again by matching address
        /// and port among the copied sites.
        /// </summary>
        private SystemConfigurationModel _sharedModeSystemConfig;
        private string _sharedModeUsername = string.Empty;
        private bool _sharedModeUseSSO;
        private string _sharedSystemsConfigPath = string.Empty;
        private string _sharedSystemsConfigPathPassword = string.Empty;
        private string _sharedSystemsConfigPathUsername = string.Empty;
        private bool _useSharedSystemConfigList;
        private bool _useSingleSharedConfigFile = true;

        private bool _disableWpfHardwareAcceleration;
        private bool _msaNoCredentialsMode;

        private bool _useChannelToSendPtzCommand = true;

        #endregion

        public ConfigurationModel()
        {
            // The UTC creation time is stamped here. No setter in this class updates it
            // afterwards.
            LastModified = DateTime.UtcNow;
        }

        #region Properties

        /// <summary>
        /// Unlike the hash and salt below, the plain password has no Required rule.
        /// </summary>
        [DataMember]
        public string AdminPassword
        {
            get
            {
                return _adminPassword;
            }
            set
            {
                Set("AdminPassword", ref _adminPassword, value);
                RevalidateProperty(value, "AdminPassword");
            }
        }

        /// <summary>
        /// With AllowEmptyStrings set to false, the empty initial value fails validation until a
        /// hash is assigned.
        /// </summary>
        [DataMember]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Administrator password hash is required")]
        public string AdminPasswordHash
        {
            get
            {
                return _adminPasswordHash;
            }
            set
            {
                Set("AdminPasswordHash", ref _adminPasswordHash, value);
                RevalidateProperty(value, "AdminPasswordHash");
            }
        }

        [DataMember]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Administrator password salt is required")]
        public string AdminPasswordSalt
        {
            get
            {
                return _adminPasswordSalt;
            }
            set
            {
                Set("AdminPasswordSalt", ref _adminPasswordSalt, value);
                RevalidateProperty(value, "AdminPasswordSalt");
            }
        }

        [DataMember]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Administrator username is required")]
        public string AdminUsername
        {
            get
            {
                return _adminUsername;
            }
            set
            {
                Set("AdminUsername", ref _adminUsername, value);
                RevalidateProperty(value, "AdminUsername");
            }
        }

        [DataMember]
        public string ConfigVersion
        {
            get
            {
                return _configVersion;
            }
            set
            {
                Set("ConfigVersion", ref _configVersion, value);
                RevalidateProperty(value, "ConfigVersion");
            }
        }

        /// <summary>
        /// This is kept out of both serializers. Callers get a site from the list, or null when the
        /// list is empty.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public SystemConfigurationModel CurrentSite
        {
            get
            {
                // With no sites left, the current site is cleared so a site no longer in the list
                // is not returned.
                if (Sites.Count == 0)
                {
                    _currentSite = null;
                }

                // The getter lazily picks the first site. For example, with Sites = [A, B] and
                // nothing chosen, it stores and returns A.
                if (_currentSite == null && Sites.Count > 0)
                {
                    _currentSite = Sites[0];
                }

                return _currentSite;
            }
            set
            {
                // A null value is ignored, so the setter cannot clear the current site. Only the
                // getter clears it, and only when Sites becomes empty.
                if (value == null)
                {
                    return;
                }

                // UseMultipleSites is derived from the current site, so its old value is captured
                // here. That way a change notification is raised only when the value flips, for
                // example when moving from a Single site to an Msa site.
                var originalUseMultipleSites = UseMultipleSites;

                _currentSite = value;
                // The incoming site is validated as a whole when it becomes current.
                _currentSite.ValidateObject();
                NotifyPropertyChanged("CurrentSite");

                if (originalUseMultipleSites != UseMultipleSites)
                {
                    NotifyPropertyChanged("UseMultipleSites");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable g pu decoding].
        /// </summary>
        /// <value><c>true</c> if [enable g pu decoding]; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool? EnableGpuDecoding
        {
            get { return _enableGpuDecoding; }
            set
            {
                Set("EnableGpuDecoding", ref _enableGpuDecoding, value);
                RevalidateProperty(value, "EnableGpuDecoding");
            }
        }

        /// <summary>
        /// Credentials are needed only in shared display mode without single sign-on. The
        /// RequiredIf rules on SharedModeUsername and SharedModePassword read this value. No change
        /// notification is raised for it directly.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public bool IsSharedModeCredentialsRequired
        {
            get { return WorkstationMode == WorkstationModeOption.SharedDisplayMode && !SharedModeUseSSO; }
        }

        public DateTime? LastModified { get; set; }

        /// <summary>
        /// This is derived from the site count. AddSite, InsertSite, RemoveSite and RemoveSites
        /// raise its change notification, because the collection alone does not.
        /// </summary>
        public bool MultipleSitesAvailable
        {
            get { return Sites.Count > 1; }
        }

        /// <summary>
        /// The value is limited to 50 characters, and it is required only when
        /// NtpUseComputerDefault is false.
        /// </summary>
        [DataMember]
        [StringLength(50)]
        [RequiredIf("NtpUseComputerDefault", false)]
        public string NtpServer
        {
            get
            {
                return _ntpServer;
            }
            set
            {
                Set("NtpServer", ref _ntpServer, value);
                RevalidateProperty(value, "NtpServer");
            }
        }

        [DataMember]
        public bool NtpUseComputerDefault
        {
            get
            {
                return _ntpUseComputerDefault;
            }
            set
            {
                // This setter does not revalidate NtpServer, even though the requirement on
                // NtpServer depends on this flag.
                Set("NtpUseComputerDefault", ref _ntpUseComputerDefault, value);
            }
        }

        /// <summary>
        /// DO NOT USE - THIS IS AN OBSOLETE PROPERTY USED SIMPLY FOR PRODUCT UPGRADES
        /// </summary>
        [DataMember]
        [XmlElement("SharedDisplayModeDisplayName")]
        public string ObsoleteSharedDisplayModeDisplayName
        {
            // XmlElement keeps the serialized element name SharedDisplayModeDisplayName, so older
            // configuration data still maps onto this property.
            get
            {
                return _sharedDisplayModeDisplayName;
            }
            set
            {
                Set("ObsoleteSharedDisplayModeDisplayName", ref _sharedDisplayModeDisplayName, value);
            }
        }

        /// <summary>
        /// DO NOT USE - THIS IS AN OBSOLETE PROPERTY USED SIMPLY FOR PRODUCT UPGRADES
        /// </summary>
        [DataMember]
        [Range(1, Int32.MaxValue)]
        [XmlElement("SharedDisplayModeNumber")]
        public int? ObsoleteSharedDisplayModeNumber
        {
            // Range(1, Int32.MaxValue) rejects 0 and negative numbers, while null passes. This
            // setter does not revalidate.
            get
            {
                return _sharedDisplayModeNumber;
            }
            set
            {
                Set("ObsoleteSharedDisplayModeNumber", ref _sharedDisplayModeNumber, value);
            }
        }

        [DataMember]
        public VideoAspectRatioMode SharedModeAspectRatioMode
        {
            get
            {
                return _sharedModeAspectRatioMode;
            }
            set
            {
                Set("SharedModeAspectRatioMode", ref _sharedModeAspectRatioMode, value);
                RevalidateProperty(value, "SharedModeAspectRatioMode");
            }
        }

        [DataMember]
        public bool SharedModeCollapseSpaceBetweenCells
        {
            get
            {
                return _sharedModeCollapseSpaceBetweenCells;
            }
            set
            {
                Set("SharedModeCollapseSpaceBetweenCells", ref _sharedModeCollapseSpaceBetweenCells, value);
                RevalidateProperty(value, "SharedModeCollapseSpaceBetweenCells");
            }
        }

        /// <summary>
        /// This is required only when IsSharedModeCredentialsRequired is true, which means shared
        /// display mode without single sign-on.
        /// </summary>
        [DataMember]
        [RequiredIf("IsSharedModeCredentialsRequired", true)]
        public string SharedModePassword
        {
            get
            {
                return _sharedModePassword;
            }
            set
            {
                // Revalidation runs only when Set reports a change, unlike most other setters
                // here.
                if (Set("SharedModePassword", ref _sharedModePassword, value))
                {
                    RevalidateProperty(value, "SharedModePassword");
                }
            }
        }

        [DataMember]
        public bool SharedModeShowCameraName
        {
            get
            {
                return _sharedModeShowCameraName;
            }
            set
            {
                Set("SharedModeShowCameraName", ref _sharedModeShowCameraName, value);
                RevalidateProperty(value, "SharedModeShowCameraName");
            }
        }

        [DataMember]
        public bool? SharedModeShowTitleBar
        {
            get
            {
                return _sharedModeShowTitleBar;
            }
            set
            {
                Set("SharedModeShowTitleBar", ref _sharedModeShowTitleBar, value);
                RevalidateProperty(value, "SharedModeShowTitleBar");
            }
        }

        /// <summary>
        /// This is required only when WorkstationMode is SharedDisplayMode. That rule is checked by
        /// the ValidateObject call in the WorkstationMode setter.
        /// </summary>
        [RequiredIf("WorkstationMode", WorkstationModeOption.SharedDisplayMode)]
        public SystemConfigurationModel SharedModeSystemConfig
        {
            get
            {
                return _sharedModeSystemConfig;
            }
            set
            {
                Set("SharedModeSystemConfig", ref _sharedModeSystemConfig, value);
            }
        }

        [DataMember]
        [RequiredIf("IsSharedModeCredentialsRequired", true)]
        public string SharedModeUsername
        {
            get
            {
                return _sharedModeUsername;
            }
            set
            {
                Set("SharedModeUsername", ref _sharedModeUsername, value);
                RevalidateProperty(value, "SharedModeUsername");
            }
        }

        [DataMember]
        public bool SharedModeUseSSO
        {
            get => _sharedModeUseSSO;
            set
            {
                // This does not revalidate the shared-mode username or password, although whether
                // they are required depends on this flag.
                Set("SharedModeUseSSO", ref _sharedModeUseSSO, value);
            }
        }

        [DataMember]
        public string SharedSystemsConfigPath
        {
            get
            {
                return _sharedSystemsConfigPath;
            }
            set
            {
                Set("SharedSystemsConfigPath", ref _sharedSystemsConfigPath, value);
            }
        }

        [DataMember]
        public string SharedSystemsConfigPathPassword
        {
            get
            {
                return _sharedSystemsConfigPathPassword;
            }
            set
            {
                Set("SharedSystemsConfigPathPassword", ref _sharedSystemsConfigPathPassword, value);
            }
        }

        [DataMember]
        public string SharedSystemsConfigPathUsername
        {
            get
            {
                return _sharedSystemsConfigPathUsername;
            }
            set
            {
                Set("SharedSystemsConfigPathUsername", ref _sharedSystemsConfigPathUsername, value);
            }
        }

        /// <summary>
        /// XmlSerializer writes each entry as a SiteModel element.
        /// </summary>
        [DataMember]
        [XmlArrayItem("SiteModel")]
        public ObservableCollection<SystemConfigurationModel> Sites
        {
            get
            {
                // Creating the collection on first read means this getter never returns null. Note
                // that the first read raises a property change notification from inside a get.
                if (_sites == null)
                {
                    _sites = new ObservableCollection<SystemConfigurationModel>();
                    NotifyPropertyChanged("Sites");
                }

                return _sites;
            }
            // Assigning null is accepted, and the next read then replaces it with a new empty
            // collection.
            set => Set("Sites", ref _sites, value);
        }

        [IgnoreDataMember]
        [XmlIgnore]
        public bool UseMultipleSites
        {
            get
            {
                // When there are no sites, CurrentSite is null and the result is false.
                if (CurrentSite == null)
                {
                    return false;
                }

                return CurrentSite.ConfigurationType == SystemConfigurationType.Msa;
            }
        }

        [DataMember]
        public bool UseSharedSystemConfigList
        {
            get => _useSharedSystemConfigList;
            set => Set("UseSharedSystemConfigList", ref _useSharedSystemConfigList, value);
        }

        [DataMember]
        public bool UseSingleSharedConfigFile
        {
            get => _useSingleSharedConfigFile;
            set => Set("UseSingleSharedConfigFile", ref _useSingleSharedConfigFile, value);
        }

        /// <summary>
        /// The identifier is limited to 80 characters.
        /// </summary>
        [StringLength(80)]
        [DataMember]
        public string WorkstationId
        {
            get
            {
                return _workstationId;
            }
            set
            {
                Set("WorkstationId", ref _workstationId, value);
                RevalidateProperty(value, "WorkstationId");
            }
        }

        [DataMember]
        public WorkstationModeOption WorkstationMode
        {
            get
            {
                return _workstationMode;
            }
            set
            {
                // Changing the mode revalidates the whole object, because the RequiredIf rules on
                // the shared-mode fields depend on WorkstationMode.
                if (Set("WorkstationMode", ref _workstationMode, value))
                {
                    ValidateObject();
                }
            }
        }

        [DataMember]
        [StringLength(500)]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Workstation Name is required")]
        public string WorkstationName
        {
            get
            {
                return _workstationName;
            }
            set
            {
                Set("WorkstationName", ref _workstationName, value);
                RevalidateProperty(value, "WorkstationName");
            }
        }



        [DataMember]
        public bool DisableWpfHardwareAcceleration
        {
            get
            {
                return _disableWpfHardwareAcceleration;
            }
            set
            {
                Set("DisableWpfHardwareAcceleration", ref _disableWpfHardwareAcceleration, value);
            }
        }
        public bool MsaNoCredentialsMode
        {
            get
            {
                return _msaNoCredentialsMode;
            }
            set
            {
                Set("MsaNoCredentialsMode", ref _msaNoCredentialsMode, value);
                RevalidateProperty(value, "MsaNoCredentialsMode");
            }
        }

        [DataMember]
        public bool UseChannelToSendPtzCommand
        {
            get
            {
                return _useChannelToSendPtzCommand;
            }
            set
            {
                Set("UseChannelToSendPtzCommand", ref _useChannelToSendPtzCommand, value);
            }
        }

        #endregion

        public SystemConfigurationModel AddSite()
        {
            // The new site is a Single-type site with the localized default alias, and it is
            // appended at the end.
            var newSite = new SystemConfigurationModel(PhoenixStrings.NewSiteDefaultAlias, SystemConfigurationType.Single);
            AddSite(newSite);
            return newSite;
        }

        /// <summary>
        /// The default index of -1 appends the site, and any index of 0 or more inserts it.
        /// Collection Insert throws ArgumentOutOfRangeException for an index greater than Count. A
        /// null site raises ArgumentNullException with no parameter name.
        /// </summary>
        public void AddSite(SystemConfigurationModel newSite, int index = -1)
        {
            if (newSite == null)
            {
                throw new ArgumentNullException();
            }

            if (index >= 0)
            {
                Sites.Insert(index, newSite);
            }
            else
            {
                Sites.Add(newSite);
            }

            // This notifies listeners that the site count changed, because the derived property
            // has no setter of its own.
            this.RaisePropertyChanged(() => MultipleSitesAvailable);
        }

        public void InsertSite(int position, SystemConfigurationModel newSite)
        {
            // The position must lie between 0 and Count - 1. For example, with 3 sites, positions
            // 0 to 2 are accepted and 3 is rejected. So this method cannot append, and it rejects
            // every position on an empty list. Each rejected case raises ArgumentNullException.
            if (position < 0 || position >= Sites.Count || newSite == null)
            {
                throw new ArgumentNullException();
            }
            Sites.Insert(position, newSite);

            this.RaisePropertyChanged(() => MultipleSitesAvailable);
        }

        public void RemoveSite(SystemConfigurationModel siteToRemove)
        {
            // This guard keeps at least one site: with one site or none, nothing is removed.
            // Removing a site that is not in the list still raises the notification.
            if (Sites.Count <= 1)
            {
                return;
            }

            Sites.Remove(siteToRemove);
            this.RaisePropertyChanged(() => MultipleSitesAvailable);
        }

        public void RemoveSites(IEnumerable<SystemConfigurationModel> sitesToRemove)
        {
            // The one-site floor is checked only once, before the loop. The loop then removes
            // every listed site, no matter how many remain.
            if (Sites.Count <= 1)
            {
                return;
            }

            foreach (var siteToRemove in sitesToRemove)
            {
                Sites.Remove(siteToRemove);
            }

            this.RaisePropertyChanged(() => MultipleSitesAvailable);
        }

        public bool TryUpdateConnectAutomaticallyMsaSites(SystemModel system, bool newValue)
        {
            // This returns false, and changes nothing, when the value is already set or the
            // current site is not an Msa site.
            if (system.ConnectAutomatically == newValue || !UseMultipleSites)
            {
                return false;
            }

            system.ConnectAutomatically = newValue;

            // Every site that matches the system gets the same flag, so the sites and the system
            // stay aligned.
            foreach (var site in Sites.Where(site => site.MatchesSystemModel(system)))
            {
                site.ConnectAutomatically = newValue;
            }

            return true;
        }

        internal void CopyFrom(ConfigurationModel source)
        {
            // A null source, or a copy onto itself, is ignored.
            if (source == null || source == this)
            {
                return;
            }

            // Sites are copied first, so that CurrentSite and SharedModeSystemConfig are resolved
            // against the new list before the other fields change.
            CopySitesFrom(source);

            // Each value is assigned through its setter, so change notifications and revalidation
            // run for every field. LastModified is not copied.
            AdminUsername = source.AdminUsername;
            AdminPassword = source.AdminPassword;
            AdminPasswordHash = source.AdminPasswordHash;
            AdminPasswordSalt = source.AdminPasswordSalt;

            NtpServer = source.NtpServer;
            NtpUseComputerDefault = source.NtpUseComputerDefault;
            WorkstationName = source.WorkstationName;
            WorkstationId = source.WorkstationId;
            // A null GPU decoding setting in the source becomes true here.
            EnableGpuDecoding = source.EnableGpuDecoding ?? true;
            UseSharedSystemConfigList = source.UseSharedSystemConfigList;
            UseSingleSharedConfigFile = source.UseSingleSharedConfigFile;
            SharedSystemsConfigPath = source.SharedSystemsConfigPath;
            SharedSystemsConfigPathUsername = source.SharedSystemsConfigPathUsername;
            SharedSystemsConfigPathPassword = source.SharedSystemsConfigPathPassword;
            ConfigVersion = source.ConfigVersion;
            DisableWpfHardwareAcceleration = source.DisableWpfHardwareAcceleration;
            // The backing field is read directly, which gives the same value as the property.
            MsaNoCredentialsMode = source._msaNoCredentialsMode;
            UseChannelToSendPtzCommand = source.UseChannelToSendPtzCommand;

            SharedModePassword = source.SharedModePassword;
            SharedModeUsername = source.SharedModeUsername;
            SharedModeUseSSO = source.SharedModeUseSSO;
            SharedModeShowCameraName = source.SharedModeShowCameraName;
            SharedModeShowTitleBar = source.SharedModeShowTitleBar;
            SharedModeAspectRatioMode = source.SharedModeAspectRatioMode;
            SharedModeCollapseSpaceBetweenCells = source.SharedModeCollapseSpaceBetweenCells;
            // The mode is assigned after the shared-mode fields. When the mode changes, its
            // setter's ValidateObject call then sees the copied values.
            WorkstationMode = source.WorkstationMode;
            ObsoleteSharedDisplayModeDisplayName = source.ObsoleteSharedDisplayModeDisplayName;
            ObsoleteSharedDisplayModeNumber = source.ObsoleteSharedDisplayModeNumber;
        }

        internal void CopySitesFrom(ConfigurationModel source)
        {
            // Sites are copied through their copy constructor, not shared by reference.
            CopySystemsFrom(source.Sites);

            if (source.CurrentSite != null)
            {
                switch (source.CurrentSite.ConfigurationType)
                {
                    // For WatchDog and Msa types, the source's own site object becomes current,
                    // not one of the copies.
                    case SystemConfigurationType.WatchDog:
                    case SystemConfigurationType.Msa:
                        CurrentSite = source.CurrentSite;
                        break;
                    default:
                        // Other site types are matched among the copies by server address and
                        // port. If nothing matches, null is passed to the setter, which then
                        // returns early.
                        CurrentSite = Sites?.FirstOrDefault(s => source.CurrentSite.Matches(s.ServerAddress, s.ServerPort));
                        break;
                }
            }
            else
            {
                CurrentSite = null;
            }

            // This resolves to the copied site with the same address and port as the source's
            // shared-mode site. It is null when the source has none or nothing matches.
            SharedModeSystemConfig =
                    Sites.FirstOrDefault(s => source.SharedModeSystemConfig?.Matches(s.ServerAddress, s.ServerPort) ?? false);

        }

        internal void CopySystemsFrom(IList<SystemConfigurationModel> systems)
        {
            // The list is cleared first, so a null systems argument leaves it empty. Each copy
            // goes through AddSite, which raises the MultipleSitesAvailable notification once per
            // site.
            Sites.Clear();

            if (systems != null)
            {
                foreach (var site in systems)
                {
                    AddSite(new SystemConfigurationModel(site));
                }
            }
        }
    }
}
