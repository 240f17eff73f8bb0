namespace ModifyOldInstaller.Properties {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   A strongly-typed resource class, for looking up the scripts in Resources.resx.
    /// </summary>
    internal class Resources {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("ModifyOldInstaller.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        ///   The VBScript that changes the cached installer of the old (2.x) version so that the new bundle can remove it.
        /// </summary>
        internal static string ModifyOldInstaller => ResourceManager.GetString("ModifyOldInstaller", Culture);

        /// <summary>
        ///   The VBScript that puts the old installer back as it was before ModifyOldInstaller ran.
        /// </summary>
        internal static string RollBackChangesToOldInstaller => ResourceManager.GetString("RollBackChangesToOldInstaller", Culture);
    }
}
