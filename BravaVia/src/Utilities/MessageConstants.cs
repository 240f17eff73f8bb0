/*
 * Holds fixed English phrases naming setup steps, such as copying files, registering the product
 * or starting and stopping services, as public string constants with no behavior.
 */
using System.Linq;

namespace BravaVia.Utilities
{
    /// <summary>
    /// The class is not static, but every member is a const reached through the type name. Const
    /// values are copied into calling code when it compiles, so editing a phrase here changes other
    /// assemblies only after they are rebuilt.
    /// </summary>
    public class MessageConstants
    {
        /// <summary>
        /// Entries are ordered by constant name, not by any order of steps. Capitalization varies
        /// between phrases, for example "Publishing Product Features" against "Publishing product
        /// information", so each string must be kept exactly as written.
        /// </summary>
        public const string COMPUTING_SPACE_REQUIREMENTS = "Computing space requirements";
        public const string CONFIGURING_WINDOWS_FIREWALL = "Configuring Windows Firewall";
        public const string COPYING_NEW_FILES = "Copying new files";
        public const string CREATING_FOLDERS = "Creating folders";
        public const string CREATING_SHORTCUTS = "Creating shortcuts";
        public const string DELETING_SERVICES = "Deleting services";
        public const string EVALUATING_LAUNCH_CONDITIONS = "Evaluating launch conditions";
        public const string GENERATING_SCRIPT_OPERATIONS = "Generating script operations for action";
        public const string INSTALLING_FIREWALL_CONFIGURATION = "Installing Windows Firewall configuration";
        public const string INSTALLING_NEW_SERVICES = "Installing new services";
        public const string MIGRATING_FEATURE_STATES = "Migrating feature states from related applications";
        public const string PUBLISHING_PRODUCT_FEATURES = "Publishing Product Features";
        public const string PUBLISHING_PRODUCT_INFORMATION = "Publishing product information";
        public const string REGISTERING_PRODUCT = "Registering product";
        public const string REGISTERING_USER = "Registering user";
        public const string REMOVING_APPLICATIONS = "Removing applications";
        public const string REMOVING_BACKUP_FILES = "Removing backup files";
        public const string REMOVING_FILES = "Removing files";
        public const string REMOVING_FOLDERS = "Removing folders";
        public const string REMOVING_SHORTCUTS = "Removing shortcuts";
        public const string REMOVING_SYSTEM_REGISTRY_VALUES = "Removing system registry values";
        public const string ROLLING_BACK_WINDOWS_FIREWALL_CONFIG = "Rolling back Windows Firewall configuration";
        public const string SEARCHING_INSTALLED_APPLICATIONS = "Searching for installed applications";
        public const string SEARCHING_RELATED_APPLICATIONS = "Searching for related applications";
        public const string STARTING_SERVICES = "Starting services";
        public const string STOPPING_SERVICES = "Stopping services";
        public const string UNPUBLISHING_PRODUCT_FEATURES = "Unpublishing Product Features";
        public const string UPDATING_COMPONENT_REGISTRATION = "Updating component registration";
        public const string VALIDATING_INSTALL = "Validating install";
        /// <summary>
        /// Last entry; a new phrase keeps the alphabetical order by constant name used throughout.
        /// </summary>
        public const string WRITING_SYSTEM_REGISTRY_VALUES = "Writing system registry values";
    }
}
